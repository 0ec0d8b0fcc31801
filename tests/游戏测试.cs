/*
 * Gives every test class short helpers that find objects by path, read labels, click, drag and
 * advance frames until a condition holds. Helpers such as 进入队伍准备, 开战 and 冲锋到交锋 chain clicks to
 * reach later points of play. Tests share the 玩家 and 数据 singletons, Time.timeScale and the save
 * file, so the assembly attribute runs them one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 每个测试搭一个和启动程序一样的场景，存档放在新的临时目录里
public abstract class 游戏测试 : IDisposable
{
    protected const string 地图 = "游戏首页/队伍准备/大地图面板/大地图容器/";
    protected readonly 场景 s;

    static 游戏测试()
    {
        // A static constructor runs once, so all tests share this one temporary directory, and
        // each test deletes the save file itself.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
    }

    protected 游戏测试()
    {
        // The save and the PlayerPrefs key are cleared before the scene is built, so the start
        // button first reads 开始游戏.
        File.Delete(存档.path);
        PlayerPrefs.DeleteKey("存档");
        Time.timeScale = 1;
        s = 场景.搭建();
        EngineLoop.RunFrame(场景.帧长);
    }

    public void Dispose()
    {
        // Unity destroys objects at the end of a frame, so a frame is run afterwards to clear them
        // before the next test builds its scene.
        UnityEngine.Object.Destroy(s.画布);
        UnityEngine.Object.Destroy(s.预制体);
        EngineLoop.RunFrame(场景.帧长);
    }

    protected 玩家 玩家 => 单例模式<玩家>.单例;
    protected 数据 数据 => 单例模式<数据>.单例;
    protected 队伍类 主队 => 玩家.玩家队伍[0];
    protected 队伍类 敌队 => 玩家.当前任务.敌人队伍[0];

    protected string 文字(string 路径) => s.查找(路径).GetComponent<Text>().text;

    /// <summary>
    /// Null is checked first for paths that are not found; activeInHierarchy is false whenever any
    /// parent is inactive.
    /// </summary>
    protected bool 显示(string 路径) => s.查找(路径) != null && s.查找(路径).activeInHierarchy;

    /// <summary>
    /// s.点击 returns null on success and a message otherwise, so this asserts that the click went
    /// through.
    /// </summary>
    protected void 点击(string 路径) => Assert.Null(s.点击(路径));

    /// <summary>
    /// 格子 names the cell holding the dragged team; 目标 is a cell such as "1,2" or a team inside one,
    /// as in "2,2/大地图队伍(Clone)".
    /// </summary>
    protected void 拖(string 格子, string 目标) => Assert.Null(s.拖拽(地图 + 格子 + "/大地图队伍(Clone)", 地图 + 目标));

    protected void 等到(Func<bool> 条件, float 最多秒 = 300)
    {
        // The loop checks the condition before each frame, so a condition that is already true
        // returns without advancing time; after 最多秒 of frames the test fails.
        for (int i = 0; i < 最多秒 / 场景.帧长; i++)
        {
            if (条件()) return;
            EngineLoop.RunFrame(场景.帧长);
        }
        Assert.Fail("等不到");
    }

    // 新游戏，领取第一个剧情任务，读完剧情进入队伍准备
    protected void 进入队伍准备()
    {
        点击("首页/开始游戏按钮");
        点击("游戏首页/领取任务/任务容器/0/领取任务/开始游戏");
        点击("游戏首页/文字剧情/继续按钮");
    }

    protected void 开战()
    {
        进入队伍准备();
        点击("游戏首页/队伍准备/开战按钮");
    }

    protected void 打一回合()
    {
        点击("游戏首页/队伍准备/大地图面板/开始回合按钮");
        // A turn ends either with the battle screen opening on a clash or with the start-turn
        // button becoming clickable again.
        等到(() => 数据.双方战场脚本.gameObject.activeSelf || 数据.战场地图脚本.开始回合按钮.interactable);
    }

    // 全军冲锋，直到交锋
    protected void 冲锋到交锋()
    {
        while (!数据.双方战场脚本.gameObject.activeSelf)
        {
            点击("游戏首页/队伍准备/大地图面板/全军冲锋按钮");
            打一回合();
        }
    }

    protected void 打完交锋() => 等到(() => 显示("双方战场/战斗结果面板"));

    protected static void 改战力(队伍类 d, int 战力)
    {
        // 小兵列表 has empty slots, which are skipped.
        foreach (小兵类 x in d.小兵列表) if (x != null) x.小兵战力 = 战力;
    }
}
