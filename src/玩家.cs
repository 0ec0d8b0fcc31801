/*
 * Holds the player's live progress as a singleton backed by the rank, unit, team and story tables
 * on 单例模式<数据>.单例. A new game runs 生成玩家, which picks the level-1 rank, resolves the neighbouring
 * ranks through 官职, unlocks that rank's teams and units through 官职变动, and fills the task board. 读档
 * takes a 存档类 and assigns its fields back, replacing the new-game setup. Team slot 0 is always the
 * player's own main team, and several properties scan 玩家队伍 or its soldier list for free slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class 玩家 : 单例模式<玩家>
{
    // 自定义属性
    public int 军功;
    public string 官职名称;
    public 官职类 当前官职;
    public List<string> 下一阶段官职;
    public List<string> 上一阶段官职;
    public int[] 战役;
    public int 所在场景;
    public int 当前剧情;
    public 任务类 当前任务;     // 玩家当前完成的任务
    public 任务类[] 任务列表;   // 当前可以领取的10个任务
    public int 所处队伍场景; // 玩家当前所处队伍场景，0为营地，1为队伍
    public 队伍类[] 玩家队伍; // 玩家队伍
    public int 调遣队伍编号; // 玩家调遣队伍
    public List<string> 已解锁队伍;
    public List<string> 已解锁兵种;
    public 队伍类[,] 大地图;

    // 营地队伍空下标
    public int 营地空位置
    {
        // Returns the first empty slot among the first 指挥队伍 slots, or -1. For example, 指挥队伍 3 and
        // slots [A, null, B] give 1. 指挥队伍 must not exceed the array length of 10 set in 生成玩家.
        get
        {
            int 可指挥队伍数 = 当前官职.指挥队伍;
            int 队伍空位下标 = -1;
            for (int i = 0; i < 可指挥队伍数; i++)
            {
                if (玩家队伍[i] == null)
                {
                    队伍空位下标 = i;
                    break;
                }
            }
            return 队伍空位下标;
        }
    }

    // 队伍人员空下标
    public int 队伍空位置
    {
        // Looks only at the main team in slot 0 and returns its first empty soldier slot, or -1
        // when all 队伍人数上限 slots are filled.
        get
        {
            int 队伍空位下标 = -1;
            for (int s = 0; s < 玩家队伍[0].队伍人数上限; s++)
            {
                if (玩家队伍[0].小兵列表[s] == null)
                {
                    队伍空位下标 = s;
                    break;
                }
            }
            return 队伍空位下标;
        }
    }

    //玩家已经指挥的队伍数
    public int 指挥队伍数
    {
        // Counts filled slots across all 10 entries, so the main team in slot 0 is included in the
        // total.
        get
        {
            int j = 0;
            for (int i = 0; i < 10; i++)
            {
                if (玩家队伍[i] != null) j++;
            }
            return j;
        }
    }

    //距离下一等级需要军功
    public string 下一等级需要军功
    {
        // Uses only the first next rank's requirement, so when several ranks share the next level,
        // the first one in 下一阶段官职 decides the text.
        get
        {
            if (下一阶段官职.Count > 0)
            {
                return "下一等级" + 单例模式<数据>.单例.官职列表[下一阶段官职[0]].军功要求;
            }
            return "已满级";
        }
    }

    /// <summary>
    /// Resolves 官职名称 to its rank, then rebuilds both neighbour lists from scratch. A rank at level
    /// 2 gets every level-3 rank as next and every level-1 rank as previous.
    /// </summary>
    public void 官职()
    {
        当前官职 = 单例模式<数据>.单例.官职列表[官职名称];
        下一阶段官职 = new List<string>();
        上一阶段官职 = new List<string>();
        foreach (KeyValuePair<string, 官职类> val in 单例模式<数据>.单例.官职列表)
        {
            if (val.Value.等级 - 1 == 当前官职.等级)
            {
                下一阶段官职.Add(val.Key);
            }
            if (val.Value.等级 + 1 == 当前官职.等级)
            {
                上一阶段官职.Add(val.Key);
            }

        }
    }

    /// <summary>
    /// Always uses 当前官职, so the rank whose lists get removed (v is 0) or added (any other v)
    /// depends on whether it is called before or after the rank changes. Adding skips names already
    /// unlocked.
    /// </summary>
    public void 官职变动(int v)
    {
        string[] 集团数组 = 当前官职.下属队伍.Split(',');
        string[] 士兵数组 = 当前官职.下属兵种.Split(',');
        if (v == 0)
        {
            int i = 集团数组.Length;
            int j = 士兵数组.Length;
            for (int a = 0; a < i; a++)
            {
                if (已解锁队伍.Contains(集团数组[a]))
                {
                    已解锁队伍.Remove(集团数组[a]);
                }
            }
            for (int a = 0; a < j; a++)
            {
                if (已解锁兵种.Contains(士兵数组[a]))
                {
                    已解锁兵种.Remove(士兵数组[a]);
                }
            }
        }
        else
        {
            int i = 集团数组.Length;
            int j = 士兵数组.Length;
            for (int a = 0; a < i; a++)
            {
                if (!已解锁队伍.Contains(集团数组[a]))
                {
                    已解锁队伍.Add(集团数组[a]);
                }
            }
            for (int a = 0; a < j; a++)
            {
                if (!已解锁兵种.Contains(士兵数组[a]))
                {
                    已解锁兵种.Add(士兵数组[a]);
                }
            }
        }
        // Replaces the main team's leader with a fresh soldier built from the current rank name,
        // keeping the 队长 flag and repointing the team's 队长 field at it.
        for (int j = 0; j < 玩家队伍[0].队伍人数上限; j++)
        {
            if (玩家队伍[0].小兵列表[j] != null && 玩家队伍[0].小兵列表[j].队长)
            {
                玩家队伍[0].小兵列表[j] = new 小兵类(单例模式<数据>.单例.小兵词典[当前官职.官职名称]);
                玩家队伍[0].小兵列表[j].队长 = true;
                玩家队伍[0].队长 = 玩家队伍[0].小兵列表[j];
            }
        }
    }

    public void 生成玩家()
    {
        this.军功 = 0;
        // If no rank has level 1, 官职名称 keeps whatever value it held before.
        foreach (KeyValuePair<string, 官职类> val in 单例模式<数据>.单例.官职列表)
        {
            if (val.Value.等级 == 1)
            {
                this.官职名称 = val.Key;
                break;
            }
        }
        // Must run before 生成任务列表, which reads 当前官职.任务难度.
        官职();
        this.战役 = new int[3];
        this.所在场景 = 0;
        this.当前剧情 = 0;
        this.当前任务 = null;
        this.所处队伍场景 = 0;
        this.调遣队伍编号 = 0;
        this.已解锁队伍 = new List<string>();
        this.已解锁兵种 = new List<string>();
        this.大地图 = null;
        this.玩家队伍 = new 队伍类[10];
        // The main team must exist before 官职变动 runs, because that method reads 玩家队伍[0].
        this.玩家队伍[0] = new 队伍类(单例模式<数据>.单例.队伍数据[0].ChildNodes[0]);
        this.玩家队伍[0].玩家主队 = true;
        官职变动(1);
        生成任务列表();
    }

    public void 读档(存档类 wj)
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

    public void 生成任务列表()
    {
        // Slot 0 holds the story task while stories remain. Slots 1 to 9 are filled only after the
        // first story, so before that they stay null.
        任务列表 = new 任务类[10];
        if (当前剧情 < 单例模式<数据>.单例.剧情数据.Count) 任务列表[0] = new 任务类(0, 0, 当前剧情);
        if (当前剧情 != 0)
        {
            for (int i = 1; i < 10; i++)
            {
                // 任务难度 has the form "min-max". Unity's integer Random.Range excludes its upper
                // bound, hence the +1, so "2-4" yields 2, 3 or 4.
                int 随机难度 = Random.Range(int.Parse(当前官职.任务难度.Split('-')[0]), int.Parse(当前官职.任务难度.Split('-')[1]) + 1);
                任务列表[i] = new 任务类(生成任务类(随机难度), 随机难度, -1);
            }
        }
    }

    /// <summary>
    /// Picks a random task type allowed for the difficulty. Difficulty 5 allows types 0 to 4,
    /// difficulty 7 allows only 0 and 4, and a difficulty outside 1 to 8 falls back to type 1.
    /// </summary>
    private int 生成任务类(int 难度)
    {
        List<int> 数组 = new List<int>();
        if (难度 >= 1 && 难度 <= 8) 数组.Add(0);
        if (难度 >= 1 && 难度 <= 6) 数组.Add(1);
        if (难度 >= 3 && 难度 <= 6) 数组.Add(2);
        if (难度 >= 2 && 难度 <= 6) 数组.Add(3);
        if (难度 >= 4 && 难度 <= 8) 数组.Add(4);
        return 数组.Count > 0 ? 数组[Random.Range(0, 数组.Count)] : 1;
    }
}
