/*
 * Holds the state shared across screens through the 单例模式<数据> singleton. That covers references to
 * each screen script, the loaded XML tables and price lists, the map grids, and the live battle
 * state that 双方战场 and every 小兵战斗 read and write.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class 数据:单例模式<数据>{
    public 首页 首页脚本;
    public 游戏首页 游戏首页脚本;
    public 领取任务 领取任务脚本;
    public 文字剧情 文字剧情脚本;
    public 队伍准备 队伍准备脚本;
    public 战场地图 战场地图脚本;
    public 双方战场 双方战场脚本;

    //所有准备的数据
    public Dictionary<string,官职类> 官职列表;
    public Dictionary<string,XmlNode> 小兵词典;
    public Dictionary<string,XmlNode> 队伍词典;
    public XmlNodeList 剧情数据;
    public XmlNodeList 小兵数据;
    public XmlNodeList 队伍数据;

    //汉朝的小兵价格表
    public Dictionary<string,int> 汉朝队伍价格表;

    //匈奴的小兵价格表
    public Dictionary<string,int> 匈奴队伍价格表;

    //劫匪的小兵价格表
    public Dictionary<string,int> 劫匪队伍价格表;

    //山贼的小兵价格表
    public Dictionary<string,int> 山贼队伍价格表;

    //强盗的小兵价格表
    public Dictionary<string,int> 强盗队伍价格表;

    //地图数据
    public Transform[,] 大地图容器;
    public 战场队伍[,] 大地图战场队伍;
    
    //主战场信息
    public int 玩家队伍数量;
    public int 敌人队伍数量;
    public bool 战场战斗开始=false;
    /// <summary>
    /// 10×5 grids indexed [row, column], with row 0 at the front and null meaning an empty cell;
    /// they are rebuilt at the start of each battle.
    /// </summary>
    public GameObject[,] 战场玩家队伍;
    public GameObject[,] 战场敌人队伍;
    public int 战场玩家人数;
    public int 战场敌人人数;
    public bool 战斗结束=false;
    public 战场队伍 参加战斗的玩家队伍;
    public 战场队伍 参加战斗的敌人队伍;
    public int 战斗结果=0;
    public Dictionary<string,int> 玩家战损;
}
