/*
 * Serializable snapshot of the player's progress, filled from a 玩家 by the constructor and read
 * back by 玩家.读档. Fields hold the same references as the source, so lists and arrays are shared
 * with the live player rather than duplicated.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System;

[Serializable]
public class 存档类
{
    public int 军功;
    public 官职类 当前官职;
    public List<string> 下一阶段官职;
    public List<string> 上一阶段官职;
    public int[] 战役;
    public int 所在场景;
    public 任务类 当前任务;     // 玩家当前完成的任务
    public 任务类[] 任务列表;   // 当前可以领取的10个任务
    public int 当前剧情;
    public int 所处队伍场景; // 玩家当前所处队伍场景，0为营地，1为队伍
    public 队伍类[] 玩家队伍; // 玩家队伍
    public int 调遣队伍编号; // 玩家调遣队伍
    public List<string> 已解锁队伍;
    public List<string> 已解锁兵种;
    public 队伍类[,] 大地图;

    /// <summary>
    /// Only assigns fields from wj, so later changes to wj's lists or arrays also show up in this
    /// snapshot until it is serialized.
    /// </summary>
    public 存档类(玩家 wj)
    {
        this.战役 = wj.战役;
        this.军功 = wj.军功;
        this.当前官职 = wj.当前官职;
        this.所在场景 = wj.所在场景;
        this.下一阶段官职 = wj.下一阶段官职;
        this.上一阶段官职 = wj.上一阶段官职;
        this.当前任务 = wj.当前任务;
        this.任务列表 = wj.任务列表;
        this.当前剧情 = wj.当前剧情;
        this.所处队伍场景 = wj.所处队伍场景;
        this.玩家队伍 = wj.玩家队伍;
        this.调遣队伍编号 = wj.调遣队伍编号;
        this.已解锁队伍 = wj.已解锁队伍;
        this.已解锁兵种 = wj.已解锁兵种;
        this.大地图 = wj.大地图;
    }
}
