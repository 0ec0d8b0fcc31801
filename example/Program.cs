/*
 * Drives the built scene from the console: it points Application.persistentDataPath at a save
 * folder under the working directory, runs one frame so the scripts start, prints the screen, then
 * runs one command per input line until input ends or Application.Quit is called. Any exception
 * from a command is printed and the loop goes on.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// 宿主：Unity 的场景和播放器所做的事。命令：click 路径 / drag 路径 目标路径 / wait 秒
string 存档目录 = Path.Combine(Directory.GetCurrentDirectory(), "save");
Directory.CreateDirectory(存档目录);
Application.persistentDataPath = 存档目录 + Path.DirectorySeparatorChar;

场景 s = 场景.搭建();
EngineLoop.RunFrame(场景.帧长);
Console.Write(s.画面());
string 行;
while (!Application.quitRequested && (行 = Console.ReadLine()) != null)
{
    string[] 词 = 行.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (词.Length == 0) continue;
    Console.WriteLine("> " + 行.Trim());
    string 结果;
    try
    {
        if (词[0] == "click" && 词.Length == 2) 结果 = s.点击(词[1]);
        else if (词[0] == "drag" && 词.Length == 3) 结果 = s.拖拽(词[1], 词[2]);
        else if (词[0] == "wait" && 词.Length == 2) { s.等待(float.Parse(词[1], CultureInfo.InvariantCulture)); 结果 = null; }
        else 结果 = "命令：click 路径 / drag 路径 目标路径 / wait 秒";
    }
    catch (Exception e)
    {
        结果 = e.ToString();
    }
    if (结果 != null) Console.WriteLine(结果);
    if (!Application.quitRequested) Console.Write(s.画面());
}
