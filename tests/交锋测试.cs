/*
 * Tests the close-combat screen that opens when the two armies meet on the map. They check the
 * soldier and supply labels, arrow use and the speed button, then the three ways a battle can end.
 * A win takes loot up to the carrying limit, a lost main team wipes the save and goes home, and a
 * lost second team hands its tile to the enemy while the turn loop carries on.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

public class 交锋测试 : 游戏测试
{
    const string 结果 = "双方战场/战斗结果面板/";

    [Fact]
    public void 交锋_小兵厮杀射箭_辎重显示_倍速()
    {
        开战();
        冲锋到交锋();
        // Every line of the screen dump lies under 双方战场, so the battle view is the only thing
        // visible.
        Assert.All(s.画面().Split('\n', System.StringSplitOptions.RemoveEmptyEntries), 行 => Assert.StartsWith("双方战场/", 行));
        Assert.Equal("队员：7/50", 文字("双方战场/玩家辎重/队员"));
        Assert.Equal("队员：10/50", 文字("双方战场/敌人辎重/队员"));
        // 17 soldier objects: the player's 7 plus the enemy's 10.
        Assert.Equal(17, s.查找("双方战场/小兵容器").transform.childCount);
        EngineLoop.RunFrame(场景.帧长);
        Assert.Equal(99, 主队.箭矢);
        Assert.Equal("箭矢：99", 文字("双方战场/玩家辎重/箭矢"));

        // Each click steps the speed up: the first gives a time scale of 2, and after the second
        // the label reads ×4.
        点击("双方战场/倍速按钮");
        Assert.Equal(2, Time.timeScale);
        点击("双方战场/倍速按钮");
        Assert.Equal("倍速×4", 文字("双方战场/倍速按钮/Text"));
        打完交锋();
        Assert.True(数据.战场玩家人数 == 0 || 数据.战场敌人人数 == 0);
        // Ending the battle puts Time.timeScale back to 1, and the next click after that shows ×1.
        Assert.Equal(1, Time.timeScale);
        点击("双方战场/倍速按钮");
        Assert.Equal("倍速×1", 文字("双方战场/倍速按钮/Text"));
    }

    [Fact]
    public void 交锋胜利_列出战损_缴获不超负重_继续前进()
    {
        开战();
        改战力(敌队, -1000);
        // One soldier far weaker than the rest becomes the single casualty listed, and his slot is
        // emptied.
        主队.小兵列表[0].小兵战力 = -2000;
        主队.食物 = 400;
        冲锋到交锋();
        打完交锋();
        Assert.Equal(0, 数据.战场敌人人数);
        Assert.True(显示(结果 + "胜利"));
        Assert.Equal("战损：1汉步卒重伤", 文字(结果 + "胜利/信息/战损"));
        Assert.Null(主队.小兵列表[0]);
        Assert.Equal(0, 数据.敌人队伍数量);
        Assert.Equal(主队.负重上限, 主队.负重);
        // 14 is the food eaten between setting it to 400 and the end of the battle, so the looted
        // amount is the net change plus 14.
        Assert.StartsWith("获得食物：" + (主队.食物 - 400 + 14), 文字(结果 + "胜利/信息/缴获"));

        点击(结果 + "胜利/继续前进按钮");
        Assert.False(显示("双方战场"));
        Assert.True(显示("游戏首页/队伍准备/任务结算面板"));
    }

    [Fact]
    public void 主队战败_删除存档回到首页()
    {
        开战();
        改战力(主队, -1000);
        冲锋到交锋();
        打完交锋();
        Assert.True(显示(结果 + "主队战败"));
        Assert.Equal(1, 数据.战斗结果);
        点击(结果 + "主队战败/确定按钮");
        Assert.False(显示("游戏首页"));
        Assert.False(File.Exists(存档.path));
        Assert.Equal("开始游戏", 文字("首页/开始游戏按钮/Text"));
    }

    [Fact]
    public void 副队战败_地块归敌人_继续回合()
    {
        进入队伍准备();
        玩家.军功 = 100;
        点击("游戏首页/队伍准备/招募容器/0/Button");
        队伍类 副队 = 玩家.玩家队伍[1];
        改战力(副队, -1000);
        点击("游戏首页/队伍准备/开战按钮");
        拖("0,3", "1,3");
        打一回合();
        拖("1,3", "2,3");
        打一回合();
        // The third drag drops the second team onto the enemy, which stands on 2,2 by then.
        拖("2,3", "2,2/大地图队伍(Clone)");
        打一回合();
        打完交锋();
        Assert.True(显示(结果 + "副队战败"));
        Assert.Equal(1, 数据.玩家队伍数量);
        点击(结果 + "副队战败/确定按钮");
        // After the confirm, the turn loop resumes by itself; the start-turn button becoming
        // clickable again marks that.
        等到(() => 数据.战场地图脚本.开始回合按钮.interactable);
        Assert.DoesNotContain(副队, 玩家.大地图.Cast<队伍类>());
        Assert.Contains(敌队, 玩家.大地图.Cast<队伍类>());
        Assert.False(显示("游戏首页/队伍准备/任务结算面板"));
        // 敌人朝 0,2 上活着的主队逼近，不再去找战败的副队
        打一回合();
        Assert.Equal(1, 敌队.x);
    }
}
