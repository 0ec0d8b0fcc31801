/*
 * Tests how a mission ends: the settlement panel after a won battle, a retreat or a failure, and
 * promotion or demotion decided by rank and merit. They also cover the campaign win and loss
 * counts, saving when going home, and that a saved game loads back whole. A file holding another
 * serialized type is refused.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class 结算测试 : 游戏测试
{
    const string 结算 = "游戏首页/队伍准备/任务结算面板/结算面板/";

    [Fact]
    public void 任务成功_奖励军功_选择提拔官职()
    {
        开战();
        改战力(敌队, -1000);
        冲锋到交锋();
        打完交锋();
        点击("双方战场/战斗结果面板/胜利/继续前进按钮");
        int 奖励 = 玩家.当前任务.任务奖励;
        // Merit starts at 0, so after the win it equals the mission reward exactly.
        Assert.Equal(奖励, 玩家.军功);
        Assert.Equal("任务成功", 文字(结算 + "结算结果"));
        Assert.Contains("你获得了提拔\n你的领兵数增加2→3", 文字(结算 + "结算内容"));
        // While a promotion is on offer, the plain confirm button is hidden and the player must
        // pick a rank.
        Assert.False(显示(结算 + "确定按钮"));
        Assert.Equal(1, 玩家.当前剧情);

        // Picking 汉军候 promotes the player, unlocks its units, gives the main team's leader that
        // rank and returns to the board, which shows the next story mission.
        点击(结算 + "结算操作/选择官职/选择官职(Clone)");
        Assert.Equal("汉军候", 玩家.当前官职.官职名称);
        Assert.Equal(new[] { "汉司马", "汉骑司马" }, 玩家.下一阶段官职);
        Assert.Contains("汉材官臂张", 玩家.已解锁兵种);
        Assert.Equal("汉军候", 主队.队长官职);
        Assert.True(显示("游戏首页/领取任务"));
        Assert.False(显示("游戏首页/队伍准备"));
        Assert.Equal("塞下遇敌【剧情】", 文字("游戏首页/领取任务/任务容器/0/任务名称/Text"));
        Assert.Equal("指挥战役：1 \t胜：1\t负：0", 文字("游戏首页/领取任务/战役文本"));

        点击("游戏首页/领取任务/任务容器/0/领取任务/开始游戏");
        点击("游戏首页/文字剧情/继续按钮");
        点击("游戏首页/队伍准备/开战按钮");
        点击("游戏首页/队伍准备/大地图面板/全军撤退按钮");
        点击(结算 + "撤退按钮/撤退");
        // A retreat counts as a lost campaign, and the 2/1/1 record survives going home and
        // continuing.
        Assert.Equal("指挥战役：2 \t胜：1\t负：1", 文字("游戏首页/领取任务/战役文本"));
        点击("游戏首页/回主页面按钮");
        点击("首页/开始游戏按钮");
        Assert.Equal("指挥战役：2 \t胜：1\t负：1", 文字("游戏首页/领取任务/战役文本"));
    }

    [Fact]
    public void 最高官职完成最后一章剧情_不再提拔_任务面板只剩随机任务()
    {
        开战();
        玩家.官职名称 = "汉司马";
        玩家.官职();
        玩家.军功 = 3000;
        // Top rank, plenty of merit and the last story chapter (index 2 of 3): the win offers no
        // promotion, and the index moves past the end to 3.
        玩家.当前剧情 = 2;
        改战力(敌队, -1000);
        冲锋到交锋();
        打完交锋();
        点击("双方战场/战斗结果面板/胜利/继续前进按钮");
        Assert.Equal("任务成功", 文字(结算 + "结算结果"));
        Assert.DoesNotContain("提拔", 文字(结算 + "结算内容"));
        Assert.Equal(3, 玩家.当前剧情);

        点击(结算 + "确定按钮");
        Assert.True(显示("游戏首页/领取任务"));
        // With no story left, slot 0 stays null and only slots 1 to 9 show missions.
        Assert.Null(玩家.任务列表[0]);
        Assert.False(显示("游戏首页/领取任务/任务容器/0/任务名称"));
        for (int i = 1; i < 10; i++) Assert.True(显示("游戏首页/领取任务/任务容器/" + i + "/任务名称"));
    }

    [Fact]
    public void 全军撤退_军功不足降职()
    {
        开战();
        玩家.官职名称 = "汉军候";
        玩家.官职();
        玩家.官职变动(1);
        // 汉屯长 needs 1000 merit to reach the next rank (start test), so 500 is too little to keep
        // 汉军候.
        玩家.军功 = 500;
        // An extra team in slot 1 is removed on retreat, along with the unlock of its team type.
        玩家.玩家队伍[1] = new 队伍类(数据.队伍词典["汉弩兵队"]);
        点击("游戏首页/队伍准备/大地图面板/全军撤退按钮");
        Assert.Equal("全军撤退", 文字(结算 + "结算结果"));
        // The panel already states the demotion, but the rank and the unlocked teams change only
        // once 撤退 is clicked.
        Assert.EndsWith("你的领兵数减少3 → 2", 文字(结算 + "结算内容"));
        Assert.Null(玩家.玩家队伍[1]);
        Assert.DoesNotContain("汉弩兵队", 玩家.已解锁队伍);

        点击(结算 + "撤退按钮/撤退");
        Assert.Equal("汉屯长", 玩家.当前官职.官职名称);
        Assert.Equal(new[] { "汉屯兵" }, 玩家.已解锁队伍);
        Assert.Equal("汉屯长", 主队.队长官职);
        Assert.True(显示("游戏首页/领取任务"));
        Assert.False(显示("游戏首页/队伍准备/任务结算面板"));
    }

    [Fact]
    public void 降职只选军功够的官职_不论官职表的次序()
    {
        开战();
        // Moves 汉军候 to the front of the rank table; the demotion must still go by merit and land
        // on 汉屯长 (4 down to 2 troops), not on the first entry.
        数据.官职列表 = 数据.官职列表.OrderByDescending(x => x.Key == "汉军候").ToDictionary(x => x.Key, x => x.Value);
        玩家.官职名称 = "汉司马";
        玩家.官职();
        玩家.军功 = 500;
        点击("游戏首页/队伍准备/大地图面板/全军撤退按钮");
        Assert.EndsWith("你的领兵数减少4 → 2", 文字(结算 + "结算内容"));
        点击(结算 + "撤退按钮/撤退");
        Assert.Equal("汉屯长", 玩家.当前官职.官职名称);
    }

    [Fact]
    public void 撤退时军功够不降职_确定后回任务面板()
    {
        开战();
        点击("游戏首页/队伍准备/大地图面板/全军撤退按钮");
        // The starting rank needs no merit, so only the standard retreat text appears, without a
        // demotion line.
        Assert.Equal("撤退后不会有任何军功奖励,调遣的队伍兵权也要上交。", 文字(结算 + "结算内容"));
        点击(结算 + "撤退按钮/撤退");
        Assert.Equal("汉屯长", 玩家.当前官职.官职名称);
        Assert.True(显示("游戏首页/领取任务"));
    }

    [Fact]
    public void 任务失败_确定回任务面板()
    {
        开战();
        // Calling the settlement with 0 gives a failure without a battle; the loss is counted and
        // the story index stays at 0.
        数据.战场地图脚本.任务结算(0);
        Assert.Equal("任务失败", 文字(结算 + "结算结果"));
        点击(结算 + "确定按钮");
        Assert.True(显示("游戏首页/领取任务"));
        Assert.Equal("指挥战役：1 \t胜：0\t负：1", 文字("游戏首页/领取任务/战役文本"));
        Assert.Equal(0, 玩家.当前剧情);
    }

    [Fact]
    public void 回主页面时存档_地图上不能回()
    {
        开战();
        数据.战场地图脚本.大地图状态 = true;
        // While 大地图状态 is true, going home does nothing and the page stays.
        数据.游戏首页脚本.回主页面();
        Assert.True(显示("游戏首页"));
        数据.战场地图脚本.大地图状态 = false;
        File.Delete(存档.path);
        // With the flag cleared, going home writes the save file, sets the PlayerPrefs key 存档 to 1
        // and relabels the start button.
        数据.游戏首页脚本.回主页面();
        Assert.False(显示("游戏首页"));
        Assert.True(File.Exists(存档.path));
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("存档"));
        Assert.Equal("继续游戏", 文字("首页/开始游戏按钮/Text"));
    }

    [Fact]
    public void 存档整份读回_含别的类型的存档被拒()
    {
        开战();
        存档.存储存档();
        队伍类[,] 大地图 = 玩家.大地图;
        // The player is regenerated before loading, so every value asserted next must come from
        // the file.
        玩家.生成玩家();
        存档.读取存档();
        Assert.Equal(3, 玩家.所在场景);
        Assert.Equal("边郡初任【剧情】", 玩家.当前任务.任务名称);
        Assert.Equal("劫匪头目", 敌队.队长官职);
        Assert.Equal(7, 主队.队伍人数);
        Assert.True(主队.玩家主队);
        // Same means the team and the map cell are still one object after loading; BinaryFormatter
        // keeps shared references within the graph.
        Assert.Same(主队, 玩家.大地图[0, 2]);
        Assert.Equal(大地图.Length, 玩家.大地图.Length);

#pragma warning disable SYSLIB0011
        using (FileStream f = File.Create(存档.path)) new BinaryFormatter().Serialize(f, new System.Collections.ArrayList());
#pragma warning restore SYSLIB0011
        Assert.Throws<SerializationException>(() => 存档.读取存档());
    }
}
