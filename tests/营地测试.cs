/*
 * Tests the preparation page. The camp view selects, recruits and sends back whole teams for
 * merit, and the team view recruits and dismisses single soldiers. The team view also buys
 * supplies up to the weight limit and hands supplies back for merit.
 */
using Xunit;

public class 营地测试 : 游戏测试
{
    const string 页 = "游戏首页/队伍准备/";

    [Fact]
    public void 营地选中招募遣返队伍()
    {
        进入队伍准备();
        // The main team's label is wrapped in a color tag, which is stripped before comparing.
        Assert.Equal("(7)\n汉屯长", 文字(页 + "营地/0/Text").Replace("<color=#f1ff4f>", "").Replace("</color>", ""));
        Assert.Equal("汉屯兵", 文字(页 + "招募容器/0/Text"));
        Assert.Equal("94军功", 文字(页 + "招募容器/0/Button/Text"));

        点击(页 + "营地/0");
        // The main team cannot be sent back: the label says so, and clicking leaves slot 0 filled.
        Assert.Equal("无法遣返队伍", 文字(页 + "遣返按钮/遣返军功文本"));
        点击(页 + "遣返按钮");
        Assert.NotNull(主队);

        玩家.军功 = 93;
        点击(页 + "招募容器/0/Button");
        // A team costs 94 merit, so with 93 the click changes nothing.
        Assert.Null(玩家.玩家队伍[1]);
        Assert.Equal(93, 玩家.军功);

        玩家.军功 = 100;
        点击(页 + "招募容器/0/Button");
        // 100 − 94 = 6 left; new teams get a white label color.
        Assert.Equal(6, 玩家.军功);
        Assert.Equal("汉屯长", 玩家.玩家队伍[1].队长官职);
        Assert.Equal("<color=#ffffff>(7)\n汉屯长</color>", 文字(页 + "营地/1/Text"));

        点击(页 + "营地/1");
        Assert.Equal("队员：7/50", 文字(页 + "辎重/队员"));
        // Sending it back refunds 56 of the 94 paid: 6 + 56 = 62.
        Assert.Equal("返还军功56", 文字(页 + "遣返按钮/遣返军功文本"));
        点击(页 + "遣返按钮");
        Assert.Null(玩家.玩家队伍[1]);
        Assert.Equal(62, 玩家.军功);
        Assert.Equal("军功：62\n队伍：1/2", 文字(页 + "军功和队伍文本"));
    }

    [Fact]
    public void 队伍招募遣返小兵_购买和上交物资()
    {
        进入队伍准备();
        点击(页 + "切换队伍场景按钮");
        Assert.True(显示(页 + "队伍"));
        Assert.Equal("回到营地", 文字(页 + "切换队伍场景按钮/Text"));
        Assert.Equal(new[] { "食物", "箭矢", "马匹", "汉步卒", "汉弓手" }, new[] { 文字(页 + "招募容器/0/Text"), 文字(页 + "招募容器/1/Text"), 文字(页 + "招募容器/2/Text"), 文字(页 + "招募容器/3/Text"), 文字(页 + "招募容器/4/Text") });

        玩家.军功 = 200;
        点击(页 + "招募容器/3/Button");
        // An 汉步卒 costs 20 merit and fills the first empty slot, 7; clicking that slot dismisses
        // him with the 20 refunded.
        Assert.Equal(180, 玩家.军功);
        Assert.Equal("汉步卒", 主队.小兵列表[7].小兵名称);
        Assert.Equal("汉步卒", 文字(页 + "队伍/7"));
        Assert.Equal("队员：8/50", 文字(页 + "辎重/队员"));
        点击(页 + "队伍/7");
        Assert.Null(主队.小兵列表[7]);
        Assert.Equal("队员：7/50", 文字(页 + "辎重/队员"));
        Assert.Equal(200, 玩家.军功);
        点击(页 + "队伍/2");
        // Clicking slot 2, the leader, does not dismiss him.
        Assert.Equal("汉屯长", 主队.小兵列表[2].小兵名称);

        // 负重 300/550：食物买两次就满了
        点击(页 + "招募容器/0/Button");
        点击(页 + "招募容器/0/Button");
        点击(页 + "招募容器/0/Button");
        // The third food purchase is refused without charge: food stays at 400, and the two buys
        // cost 20 merit in all.
        Assert.Equal(400, 主队.食物);
        Assert.Equal(180, 玩家.军功);
        点击(页 + "招募容器/2/Button");
        Assert.Equal(3, 主队.马匹);
        点击(页 + "招募容器/1/Button");
        Assert.Equal(200, 主队.箭矢);
        Assert.Equal(50, 玩家.军功);
        // The extra horse raised the weight limit from 550 to 650.
        Assert.Equal("负重：600/650", 文字(页 + "辎重/负重"));

        点击(页 + "上交物资按钮");
        // Handing in empties food, arrows and horses and adds 330 merit to the 50 left.
        Assert.Equal(50 + 40 + 200 + 90, 玩家.军功);
        Assert.Equal(0, 主队.食物 + 主队.箭矢 + 主队.马匹);
    }
}
