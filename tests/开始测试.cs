using System.IO;
using Xunit;

public class 开始测试 : 游戏测试
{
    [Fact]
    public void 启动时读入数据_按钮按有无存档显示()
    {
        Assert.Equal("开始游戏", 文字("首页/开始游戏按钮/Text"));
        Assert.Equal(4, 数据.官职列表.Count);
        Assert.Equal(5, 数据.队伍数据.Count);
        Assert.Equal(5, 数据.匈奴队伍价格表.Count + 数据.劫匪队伍价格表.Count + 1);
        File.WriteAllText(存档.path, "");
        数据.首页脚本.更新开始游戏按钮();
        Assert.Equal("继续游戏", 文字("首页/开始游戏按钮/Text"));
    }
}
