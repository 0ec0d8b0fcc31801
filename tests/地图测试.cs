/*
 * Tests the strategic map shown after 开战: where both sides' teams are placed, and that selecting a
 * team or a cell shows its supplies. They also cover the drag rules that give orders, the
 * all-charge and all-standby buttons, and how one turn moves teams and changes food and morale. 队伍
 * turns a cell name such as "0,2" into the team script on that cell.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class 地图测试 : 游戏测试
{
    战场队伍 队伍(string 格子) => s.查找(地图 + 格子 + "/大地图队伍(Clone)").GetComponent<战场队伍>();

    [Fact]
    public void 开战摆放双方队伍_选中队伍和格子()
    {
        开战();
        Assert.Equal(3, 玩家.所在场景);
        Assert.Same(主队, 玩家.大地图[0, 2]);
        Assert.Same(敌队, 玩家.大地图[4, 2]);
        Assert.Equal(1, 敌队.阵营);
        Assert.Same(主队, 队伍("0,2").d);
        // The grid is 5 columns wide, matching the 5-wide map of the first mission.
        Assert.Equal(5, s.查找(地图.TrimEnd('/')).GetComponent<GridLayoutGroup>().constraintCount);
        Assert.Equal("队员：7/50", 文字("游戏首页/队伍准备/辎重/队员"));
        Assert.False(显示("游戏首页/回主页面按钮"));
        // 大地图盖住营地，辎重文本露在上面
        Assert.Equal("按钮现在不能点：游戏首页/队伍准备/开战按钮", s.点击("游戏首页/队伍准备/开战按钮"));
        Assert.DoesNotContain("队伍准备/营地", s.画面());
        Assert.Contains("游戏首页/队伍准备/辎重/队员：队员：7/50", s.画面());

        // Clicking a team shows its supplies and a selection marker on its cell; clicking an empty
        // cell clears the label to an empty string.
        点击(地图 + "4,2/大地图队伍(Clone)");
        Assert.Equal("队员：10/50", 文字("游戏首页/队伍准备/辎重/队员"));
        Assert.True(显示(地图 + "4,2/选中地图格子(Clone)"));
        点击(地图 + "2,2");
        Assert.Equal("", 文字("游戏首页/队伍准备/辎重/队员"));
    }

    [Fact]
    public void 遣返中间的队伍后开战_各队标签显示自己的辎重()
    {
        点击("首页/开始游戏按钮");
        玩家.官职名称 = "汉军候";
        玩家.官职();
        玩家.军功 = 200;
        // 第三章剧情有三支敌军
        玩家.当前剧情 = 2;
        玩家.生成任务列表();
        数据.领取任务脚本.初始化页面();
        EngineLoop.RunFrame(场景.帧长);
        点击("游戏首页/领取任务/任务容器/0/领取任务/开始游戏");
        点击("游戏首页/文字剧情/继续按钮");
        点击("游戏首页/队伍准备/招募容器/0/Button");
        点击("游戏首页/队伍准备/招募容器/0/Button");
        点击("游戏首页/队伍准备/营地/1");
        点击("游戏首页/队伍准备/遣返按钮");
        队伍类 副队 = 玩家.玩家队伍[2];
        副队.食物 = 50;
        点击("游戏首页/队伍准备/开战按钮");
        // Slot 1 was sent back, yet the remaining teams fill 0,2 and 0,3 with no gap, and the map
        // counts 2 player teams.
        Assert.Same(主队, 玩家.大地图[0, 2]);
        Assert.Same(副队, 玩家.大地图[0, 3]);
        Assert.Equal(2, 数据.玩家队伍数量);

        点击(地图 + "0,2/大地图队伍(Clone)");
        Assert.Equal("食物：200", 文字("游戏首页/队伍准备/辎重/食物"));
        点击(地图 + "0,3/大地图队伍(Clone)");
        Assert.Equal("食物：50", 文字("游戏首页/队伍准备/辎重/食物"));
        // This story's enemies stand in column 5, and each enemy label shows that team's own
        // members.
        点击(地图 + "5,3/大地图队伍(Clone)");
        Assert.Equal("队员：7/50", 文字("游戏首页/队伍准备/辎重/队员"));
        点击(地图 + "5,2/大地图队伍(Clone)");
        Assert.Equal("队员：9/50", 文字("游戏首页/队伍准备/辎重/队员"));
    }

    [Fact]
    public void 拖拽只能到可移动范围()
    {
        开战();
        // 2,2 is beyond the main team's move range, and the enemy on 4,2 is not adjacent, so both
        // drops leave order 0 and the team unmarked.
        拖("0,2", "2,2");
        Assert.Equal(0, 队伍("0,2").回合指令);
        拖("0,2", "4,2/大地图队伍(Clone)");
        Assert.Equal(0, 队伍("0,2").回合指令);
        Assert.False(队伍("0,2").玩家已经操作过);

        拖("0,2", "1,2");
        战场队伍 z = 队伍("1,2");
        // A valid drop moves the team object into 1,2, sets order 1, marks it as acted and turns
        // off dragging; the target cell's highlight goes back to white.
        Assert.Equal(1, z.回合指令);
        Assert.True(z.玩家已经操作过);
        Assert.False(z.GetComponent<拖拽战场队伍>().enabled);
        Assert.Equal(Color.white, s.查找(地图 + "1,2").GetComponent<Image>().color);
    }

    [Fact]
    public void 拖到相邻敌人上下达命令_全军冲锋不改()
    {
        开战();
        打一回合();
        打一回合();
        打一回合();
        // After three turns the enemy has walked from 4,2 to 1,2, one cell per turn, and now
        // stands next to the main team.
        Assert.Same(敌队, 玩家.大地图[1, 2]);
        拖("0,2", "1,2/大地图队伍(Clone)");
        战场队伍 z = 数据.大地图战场队伍[0, 2];
        Assert.Equal(1, z.回合指令);
        Assert.True(z.玩家已经操作过);
        点击("游戏首页/队伍准备/大地图面板/全军冲锋按钮");
        // An attack order also places the team object in the enemy's cell as both its parent and
        // its post-move parent, and the later all-charge leaves it there.
        Assert.Equal("1,2", z.transform.parent.name);
        Assert.Equal("1,2", z.移动后父元素.name);
    }

    [Fact]
    public void 全军冲锋和全军待命()
    {
        开战();
        点击("游戏首页/队伍准备/大地图面板/全军冲锋按钮");
        // A second charge click must not move the team again; it stays on 1,2 with order 1.
        点击("游戏首页/队伍准备/大地图面板/全军冲锋按钮");
        战场队伍 z = 队伍("1,2");
        Assert.Equal(1, z.回合指令);
        Assert.False(z.GetComponent<拖拽战场队伍>().enabled);
        点击("游戏首页/队伍准备/大地图面板/全军待命按钮");
        // Standby returns the same object from 1,2 to 0,2, resets the order to 0 and re-enables
        // dragging.
        Assert.Same(z, 队伍("0,2"));
        Assert.Equal(0, z.回合指令);
        Assert.True(z.GetComponent<拖拽战场队伍>().enabled);
    }

    [Fact]
    public void 全军冲锋_四面都是待命友军的队伍原地待命()
    {
        点击("首页/开始游戏按钮");
        玩家.官职名称 = "汉司马";
        玩家.官职();
        玩家.军功 = 300;
        点击("游戏首页/领取任务/任务容器/0/领取任务/开始游戏");
        点击("游戏首页/文字剧情/继续按钮");
        for (int i = 0; i < 3; i++) 点击("游戏首页/队伍准备/招募容器/0/Button");
        // Four horses let team 3 cover two cells, from 1,4 to 1,2, in one turn.
        玩家.玩家队伍[3].马匹 = 4;
        点击("游戏首页/队伍准备/开战按钮");
        拖("0,4", "1,4");
        打一回合();
        拖("1,4", "1,2");
        打一回合();
        Assert.Same(玩家.玩家队伍[3], 玩家.大地图[1, 2]);

        点击("游戏首页/队伍准备/大地图面板/全军冲锋按钮");
        Assert.Equal(0, 队伍("0,2").回合指令);
        // The boxed-in main team keeps order 0, while team 1 still charges forward to 1,3.
        Assert.Same(玩家.玩家队伍[1], 队伍("1,3").d);
    }

    [Fact]
    public void 回合_吃粮_移动扣士气_待命加士气_敌人逼近()
    {
        开战();
        拖("0,2", "1,2");
        打一回合();
        Assert.Same(主队, 玩家.大地图[1, 2]);
        Assert.Null(玩家.大地图[0, 2]);
        Assert.Same(敌队, 玩家.大地图[3, 2]);
        // One turn costs 7 food (200 to 193); moving costs 10 morale (100 to 90), on the enemy's
        // side as well.
        Assert.Equal(193, 主队.食物);
        Assert.Equal(90, 主队.士气);
        Assert.Equal(90, 敌队.士气);
        // Dragging is allowed again once the turn is over.
        Assert.True(队伍("1,2").GetComponent<拖拽战场队伍>().enabled);

        打一回合();
        Assert.Same(主队, 玩家.大地图[1, 2]);
        Assert.Same(敌队, 玩家.大地图[2, 2]);
        Assert.Equal(186, 主队.食物);
        // Standing still spends another 7 food and brings morale back up by 10 to 100, while the
        // enemy keeps closing in.
        Assert.Equal(100, 主队.士气);
    }
}
