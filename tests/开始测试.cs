/*
 * Tests the start screen: the game data loaded at launch and the start button label, which depends
 * on a save file. They also cover the unit and team listings, and that going home from a new game
 * and continuing restores the saved merit, rank and page.
 */
using System.IO;
using Xunit;

public class 开始测试 : 游戏测试
{
    [Fact]
    public void 启动时读入数据_按钮按有无存档显示()
    {
        Assert.Equal("开始游戏", 文字("首页/开始游戏按钮/Text"));
        Assert.Equal(4, 数据.官职列表.Count);
        Assert.Equal(21, 数据.小兵词典.Count);
        Assert.Equal(11, 数据.队伍词典.Count);
        Assert.Equal(3, 数据.剧情数据.Count);
        Assert.Equal(new[] { 320, 120, 94 }, 数据.汉朝队伍价格表.Values);
        // Even an empty file is enough to turn the label to 继续游戏.
        File.WriteAllText(存档.path, "");
        数据.首页脚本.更新开始游戏按钮();
        Assert.Equal("继续游戏", 文字("首页/开始游戏按钮/Text"));
    }

    [Fact]
    public void 显示兵种和队伍列表()
    {
        点击("首页/兵种按钮");
        string 兵种 = 文字("首页/数据库文本");
        Assert.StartsWith("汉朝势力小兵\n汉步卒：战斗力40招募需要军功20\n", 兵种);
        Assert.Contains("匈奴射雕手：战斗力40招募需要军功20远程攻击力40射击间隔2\n", 兵种);
        Assert.Contains("强盗势力小兵\n", 兵种);
        点击("首页/队伍按钮");
        string 队伍 = 文字("首页/数据库文本");
        Assert.StartsWith("汉朝势力\n汉屯兵：汉步卒,4汉弓手,2汉屯长,1\n", 队伍);
        Assert.Contains("劫匪势力\n劫匪团伙：劫匪,6劫匪弓手,3劫匪头目,1\n", 队伍);
    }

    [Fact]
    public void 新游戏后回主页面再继续游戏()
    {
        点击("首页/开始游戏按钮");
        Assert.Equal("当前军功：0（下一等级1000）", 文字("游戏首页/领取任务/军功文本"));
        点击("游戏首页/领取任务/任务容器/0/领取任务/开始游戏");
        玩家.军功 = 500;
        点击("游戏首页/回主页面按钮");
        Assert.False(显示("游戏首页"));
        Assert.Equal("继续游戏", 文字("首页/开始游戏按钮/Text"));

        // Clearing merit and rank in memory shows that continuing reloads them from the save.
        玩家.军功 = 0;
        玩家.当前官职 = null;
        点击("首页/开始游戏按钮");
        Assert.Equal(500, 玩家.军功);
        Assert.Equal("汉屯长", 玩家.当前官职.官职名称);
        Assert.True(显示("游戏首页/文字剧情"));
        Assert.False(显示("游戏首页/领取任务"));
    }
}
