/*
 * Tests the mission board reached from the start button, and the story page that follows when the
 * story mission is taken. They cover the rank and campaign labels, the ten mission slots, and how
 * the board fills once the first story is done. They also check that a save made on the story page
 * reopens on that page.
 */
using UnityEngine;
using Xunit;

public class 任务测试 : 游戏测试
{
    const string 任务容器 = "游戏首页/领取任务/任务容器/";

    [Fact]
    public void 任务面板显示官职军功战役_十个任务位_领取任务()
    {
        点击("首页/开始游戏按钮");
        Assert.DoesNotContain(s.画面().Split('\n'), 行 => 行.StartsWith("首页"));
        Assert.Equal("当前官职：汉屯长", 文字("游戏首页/领取任务/官职文本"));
        Assert.Equal("指挥战役：0 \t胜：0\t负：0", 文字("游戏首页/领取任务/战役文本"));
        Assert.Equal(10, s.查找("游戏首页/领取任务/任务容器").transform.childCount);
        Assert.Equal("边郡初任【剧情】", 文字(任务容器 + "0/任务名称/Text"));
        Assert.Equal("1星", 文字(任务容器 + "0/任务难度/Text"));
        // At the start only slot 0 holds a mission, so slot 1's name is hidden.
        Assert.False(显示(任务容器 + "1/任务名称"));

        点击(任务容器 + "0/领取任务/开始游戏");
        Assert.Same(玩家.任务列表[0], 玩家.当前任务);
        // Taking the mission builds its map, whose first dimension is 5.
        Assert.Equal(5, 玩家.大地图.GetLength(0));
        Assert.False(显示("游戏首页/领取任务"));
        Assert.True(显示("游戏首页/文字剧情"));
    }

    [Fact]
    public void 剧情过后任务面板排满随机任务()
    {
        点击("首页/开始游戏按钮");
        玩家.当前剧情 = 1;
        玩家.生成任务列表();
        数据.领取任务脚本.初始化页面();
        EngineLoop.RunFrame(场景.帧长);
        Assert.Equal(10, s.查找("游戏首页/领取任务/任务容器").transform.childCount);
        Assert.Equal("塞下遇敌【剧情】", 文字(任务容器 + "0/任务名称/Text"));
        for (int i = 1; i < 10; i++)
        {
            Assert.Equal("1星", 文字(任务容器 + i + "/任务难度/Text"));
            // Slots 1 to 9 hold random missions of type 0 at one star, while slot 0 keeps the next
            // story mission.
            Assert.Equal(0, 玩家.任务列表[i].任务类型);
        }
    }

    [Fact]
    public void 剧情页面显示剧情_继续进入队伍准备()
    {
        点击("首页/开始游戏按钮");
        点击(任务容器 + "0/领取任务/开始游戏");
        // 在剧情页关掉程序，再启动继续游戏：读回的是剧情页的存档
        s.查找("游戏首页").SetActive(false);
        数据.首页脚本.更新开始游戏按钮();
        点击("首页/开始游戏按钮");
        // 所在场景 1 is the story page; after 继续 it is 2, the preparation page (3 is the map, see
        // 地图测试).
        Assert.Equal(1, 玩家.所在场景);
        Assert.StartsWith("你初到边郡，受命为屯长。\n郡北山道上", 文字("游戏首页/文字剧情/剧情文本"));
        点击("游戏首页/文字剧情/继续按钮");
        Assert.False(显示("游戏首页/文字剧情"));
        Assert.True(显示("游戏首页/队伍准备/营地"));
        Assert.Equal(2, 玩家.所在场景);
        Assert.Equal("军功：0\n队伍：1/2", 文字("游戏首页/队伍准备/军功和队伍文本"));
        点击("游戏首页/队伍准备/开战按钮");
        Assert.Same(敌队, 玩家.大地图[4, 2]);
    }
}
