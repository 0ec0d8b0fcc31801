using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 每个测试搭一个和启动程序一样的场景，存档放在新的临时目录里
public abstract class 游戏测试 : IDisposable
{
    protected readonly 场景 s;

    static 游戏测试()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
    }

    protected 游戏测试()
    {
        File.Delete(存档.path);
        PlayerPrefs.DeleteKey("存档");
        Time.timeScale = 1;
        s = 场景.搭建();
        EngineLoop.RunFrame(场景.帧长);
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(s.画布);
        UnityEngine.Object.Destroy(s.预制体);
        EngineLoop.RunFrame(场景.帧长);
    }

    protected 玩家 玩家 => 单例模式<玩家>.单例;
    protected 数据 数据 => 单例模式<数据>.单例;

    protected string 文字(string 路径) => s.查找(路径).GetComponent<Text>().text;

    protected void 点击(string 路径) => Assert.Null(s.点击(路径));
}
