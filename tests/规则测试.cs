/*
 * Checks game rules by calling the classes directly. These cover team type, move range, weight
 * limit and morale clamping on 队伍类, and the leader's fixed slot when a team is built from XML.
 * Further tests cover mission sizing with enemy teams bought from a price table, morale changing
 * soldier strength and the target order reached through reflection. The last ones cover mounted
 * archers firing from the back, and rank stages with their unlocks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class 规则测试 : 游戏测试
{
    队伍类 队伍(string 名称) => new 队伍类(数据.队伍词典[名称]);

    [Fact]
    public void 队伍_马匹过半才是骑兵_轻装才跑三格()
    {
        队伍类 d = 队伍("汉屯兵");
        Assert.Equal(2, d.小兵列表.Take(3).Count(x => x.小兵名称 == "汉步卒"));
        // The leader sits in slot 2, with two 汉步卒 ahead of him.
        Assert.True(d.小兵列表[2].队长);
        d.马匹 = 3;
        Assert.Equal("步兵", d.队伍类型);
        // 3 horses for 7 members is not over half, so the team is infantry with range 1; with 4 it
        // becomes cavalry and its weight limit is 750.
        Assert.Equal(1, d.移动范围);
        d.马匹 = 4;
        Assert.Equal("骑", d.队伍类型);
        Assert.Equal(750, d.负重上限);
        d.食物 = 0;
        d.箭矢 = 74;
        // Cavalry runs 3 cells only when light: with no food, 74 arrows still count, while 75
        // drops the range to 2.
        Assert.Equal(3, d.移动范围);
        d.箭矢 = 75;
        Assert.Equal(2, d.移动范围);
        d.士气 = 130;
        // Morale is clamped to the range 0 to 100 when set.
        Assert.Equal(100, d.士气);
        d.士气 = -5;
        Assert.Equal(0, d.士气);

        // 队长写在最前面也留在 2 号位，后面的兵不把他挤掉
        System.Xml.XmlDocument x = new System.Xml.XmlDocument();
        x.LoadXml("<队伍 名称=\"汉屯兵\" 势力=\"汉朝\" 食物=\"0\" 箭矢=\"0\" 马匹=\"0\"><兵 队长=\"是\">汉屯长,1</兵><兵>汉步卒,4</兵></队伍>");
        d = new 队伍类(x.DocumentElement);
        Assert.Equal(5, d.队伍人数);
        Assert.Same(d.队长, d.小兵列表[2]);
    }

    [Fact]
    public void 任务_按敌人强度和价格表生成敌人队伍()
    {
        for (int i = 0; i < 20; i++)
        {
            // Type 1 at 3 stars gives a 7-wide map, strength 1000 to 3000 and a reward of 3000 to
            // 6000; the loop runs 20 times because these values are random.
            任务类 t = new 任务类(1, 3);
            Assert.Equal(7, t.地图大小);
            Assert.InRange(t.敌人强度, 1000, 3000);
            Assert.InRange(t.任务奖励, 3000, 6000);
            int 大伙 = t.敌人队伍.Count(d => d.队伍人数 == 39);
            // Strength buys as many 39-man teams at 300 as fit, then 86-cost teams with what is
            // left. For example, 2000 gives 6 large teams (1800), and 200 / 86 gives 2 more.
            Assert.Equal(t.敌人强度 / 300, 大伙);
            Assert.Equal((t.敌人强度 - 大伙 * 300) / 86, t.敌人队伍.Count - 大伙);
            Assert.All(t.敌人队伍, d => Assert.Equal(1, d.阵营));
        }
        // A story mission (third argument 2) is type 1 on a 6-wide map with three fixed enemy
        // leaders.
        任务类 剧情 = new 任务类(0, 0, 2);
        Assert.Equal(1, 剧情.任务类型);
        Assert.Equal(6, 剧情.地图大小);
        Assert.InRange(剧情.任务奖励, 2000, 3000);
        Assert.Equal(new[] { "山贼头领", "强盗首领", "劫匪头目" }, 剧情.敌人队伍.Select(d => d.队长官职));
    }

    [Fact]
    public void 小兵_士气修正战力()
    {
        点击("首页/开始游戏按钮");
        队伍类 d = 队伍("汉屯兵");
        // Morale of 60 gives no change, 31 to 59 gives −5, and 30 gives −20 on the first player
        // soldier's 战力差.
        foreach (var (士气, 修正) in new[] { (60, 0), (59, -5), (31, -5), (30, -20) })
        {
            d.士气 = 士气;
            数据.双方战场脚本.初始化战场页面(d, 队伍("劫匪团伙"));
            Assert.Equal(修正, 数据.战场玩家队伍[0, 0].GetComponent<小兵战斗>().战力差);
            EngineLoop.RunFrame(场景.帧长);
        }
    }

    [Fact]
    public void 小兵_选敌先前排_同列再近列先左后右()
    {
        点击("首页/开始游戏按钮");
        数据.双方战场脚本.初始化战场页面(队伍("汉屯兵"), 队伍("匈奴大队"));
        小兵战斗 x = 数据.战场玩家队伍[0, 2].GetComponent<小兵战斗>();
        MethodInfo 选择敌人 = typeof(小兵战斗).GetMethod("选择敌人", BindingFlags.Instance | BindingFlags.NonPublic);
        GameObject[,] 敌人 = 数据.战场敌人队伍;
        List<GameObject> 顺序 = new List<GameObject>();
        GameObject g;
        // The private 选择敌人 is called repeatedly for the soldier at 0,2, and each pick is removed
        // from the grid, until it returns null.
        while ((g = (GameObject)选择敌人.Invoke(x, new object[] { 敌人 })) != null)
        {
            顺序.Add(g);
            Vector2 p = g.GetComponent<小兵战斗>().小兵位置;
            敌人[(int)p.x, (int)p.y] = null;
        }
        Assert.Equal(27, 顺序.Count);
        // 27 enemies in all: the front column comes first, starting at the soldier's own row 2,
        // then 1 before 3 and 0 before 4, before column 1.
        Assert.Equal(new[] { "(0, 2)", "(0, 1)", "(0, 3)", "(0, 0)", "(0, 4)", "(1, 2)" }, 顺序.Take(6).Select(o => 位置(o)));
    }

    static string 位置(GameObject o)
    {
        Vector2 p = o.GetComponent<小兵战斗>().小兵位置;
        return "(" + p.x + ", " + p.y + ")";
    }

    [Fact]
    public void 敌方骑射在后排射箭()
    {
        点击("首页/开始游戏按钮");
        队伍类 敌 = 队伍("匈奴游骑");
        Assert.Equal("匈奴射雕手", 敌.小兵列表[5].小兵名称);
        数据.双方战场脚本.初始化战场页面(队伍("汉屯兵"), 敌);
        EngineLoop.RunFrame(场景.帧长);
        Assert.Equal(99, 敌.箭矢);
        // The mounted archer in slot 5 shoots within one frame, so the enemy arrows, and their
        // label, read 99.
        Assert.Equal("箭矢：99", 文字("双方战场/敌人辎重/箭矢"));
    }

    [Fact]
    public void 官职_上下阶段_变动解锁和队长()
    {
        点击("首页/开始游戏按钮");
        Assert.Empty(玩家.上一阶段官职);
        Assert.Equal(new[] { "汉军候" }, 玩家.下一阶段官职);
        玩家.官职名称 = "汉司马";
        玩家.官职();
        Assert.Equal(new[] { "汉军候" }, 玩家.上一阶段官职);
        Assert.Empty(玩家.下一阶段官职);
        // The lowest rank has no previous stage and only 汉军候 next; the top rank 汉司马 has no next
        // stage, and its merit label reads 已满级.
        Assert.Equal("已满级", 玩家.下一等级需要军功);

        玩家.官职变动(1);
        // 官职变动(1) applies the rank: it unlocks three team types and makes the main team's leader a
        // 汉司马, still a single leader in slot 2.
        Assert.Equal(new[] { "汉屯兵", "汉弩兵队", "汉骑兵队" }, 玩家.已解锁队伍);
        Assert.Equal("汉司马", 主队.队长官职);
        Assert.Same(主队.队长, 主队.小兵列表[2]);
        Assert.Equal(1, 主队.小兵列表.Count(x => x != null && x.队长));
        玩家.官职变动(0);
        // 官职变动(0) clears every unlocked team and unit.
        Assert.Empty(玩家.已解锁队伍);
        Assert.Empty(玩家.已解锁兵种);
    }
}
