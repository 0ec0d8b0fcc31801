/*
 * Runs a round-based battle map built from Unity UI cells: 初始化地图战场 builds a square grid of named
 * cells and places player teams from first index 0 and enemy teams from the last index, and 开始回合
 * then lets Update move one team at a time through the shuffled 移动角色列表 across frames. Each cell's
 * name "a,b" is parsed back into indices for the shared singleton grids 单例模式<玩家>.单例.大地图 (team
 * data) and 单例模式<数据>.单例.大地图战场队伍 (team components), which Update keeps in step as teams leave,
 * enter and win cells. Moving onto a cell held by the other camp pauses Update and hands both
 * teams to the battle screen. When Update resumes with 战斗结束 set, the winner takes the cell, and
 * 判断任务是否结束 may call 任务结算, which fills the settlement page and its rank-choice or retreat buttons.
 */
using UnityEngine;

public class 战场地图 : MonoBehaviour
{
    /* ------------------多次设置初始化------------------- */
    [SerializeField]
    private Transform 大地图容器;

    [SerializeField]
    private GameObject 地图格子预制体;

    [SerializeField]
    private GameObject 地图队伍预制体;

    [SerializeField]
    private GameObject 选中地图格子预制体;

    [SerializeField]
    private GameObject 任务结算页面;

    /// <summary>
    /// Rebuilt by 初始化地图战场; 全军冲锋 and 全军待命 act on the player list, and camp-1 teams pick their
    /// targets from it in Update.
    /// </summary>
    private System.Collections.Generic.List<战场队伍> 玩家队伍列表;
    private System.Collections.Generic.List<战场队伍> 敌人队伍列表;

    /// <summary>
    /// Holds both sides' team objects in one list, which Update walks in shuffled order. Defeated
    /// entries are set to null at the end of a round instead of being removed, so the list keeps
    /// its length and the null branch in Update skips them.
    /// </summary>
    public System.Collections.Generic.List<GameObject> 移动角色列表;    

    private int 地图大小;

    /// <summary>
    /// One shared highlight, created on first use by 初始选中队伍 and afterwards only moved between
    /// cells.
    /// </summary>
    private GameObject 选中地图格子;

    /// <summary>
    /// Gate for Update's turn processing: 开始回合 sets it true, and it is cleared to pause for a
    /// battle, at the end of a round, and by 判断任务是否结束 when a side has no teams left.
    /// </summary>
    public bool 大地图状态;

    /// <summary>
    /// Cursor into 移动角色列表 for the team whose move is in progress; 开始回合 resets it to 0, and it
    /// advances only when that team's move ends.
    /// </summary>
    private int 执行对象下标;

    /// <summary>
    /// Step of the current team's move: 0 not started, 1 sliding toward the target cell, 2 waiting
    /// on a battle. Every path that advances the cursor resets it to 0 so the next team starts
    /// fresh.
    /// </summary>
    private int 移动状态;


    /* ------------------战场按钮设定------------------- */
    public UnityEngine.UI.Button 开始回合按钮;
    public UnityEngine.UI.Button 全军冲锋按钮;
    public UnityEngine.UI.Button 全军待命按钮;
    public UnityEngine.UI.Button 全军撤退按钮;

    public GameObject 当前操作的对象;
    public 战场队伍 当前对象战场脚本;
    /// <summary>
    /// Does at most one step for one team per frame, so a move and its animation span many frames;
    /// each early return ends the frame with progress kept in the fields.
    /// </summary>
    void Update()
    {
        if (大地图状态)
        {
            if (执行对象下标 < 移动角色列表.Count)
            {
                //如果移动的队伍存在
                if (移动角色列表[执行对象下标] != null)
                {
                    当前操作的对象 = 移动角色列表[执行对象下标];
                    当前对象战场脚本 = 当前操作的对象.GetComponent<战场队伍>();
                    // A team whose d.士气 is at or below zero is flagged 战败 and skipped without
                    // moving; its cell entries are left as they are.
                    if(当前对象战场脚本.d.士气 <= 0) 
                    {
                        当前对象战场脚本.战败 = true;
                        移动状态 = 0;
                        执行对象下标 ++;
                        return;
                    }
                    //当前对象是敌人的时候 选择自己最近的位置移动
                    if( 当前对象战场脚本.d.阵营 == 1 && 移动状态 == 0)
                    {
                        当前对象战场脚本.选择距离自己和敌人最近的位置(玩家队伍列表);
                    }

                    //如果移动后父元素等于自己友军的地方 不移动
                    if (当前对象战场脚本.移动后父元素 != null)
                    {
                        // The name "a,b" comes from 初始化大地图, and its first number indexes the first
                        // dimension of the grids. A target held by the same camp turns 回合指令 to 0,
                        // so the team stays put and falls into the final else branch.
                        int posx = int.Parse(当前对象战场脚本.移动后父元素.name.Split(',')[0]);
                        int posy = int.Parse(当前对象战场脚本.移动后父元素.name.Split(',')[1]);
                        if (单例模式<玩家>.单例.大地图[posx, posy] != null && 单例模式<玩家>.单例.大地图[posx, posy].阵营 == 当前对象战场脚本.d.阵营)
                        {
                            当前对象战场脚本.回合指令 = 0;
                        }
                    }

                    //如果当前对象在第几步移动步骤中
                    if (当前对象战场脚本.回合指令 == 1)
                    {
                        // State 0 runs once per move: it pays 10 d.士气, frees the origin cell and
                        // reparents the object to the target cell.
                        if (移动状态 == 0)
                        {
                            //消耗士气
                            当前对象战场脚本.d.士气 -= 10;
                            //将当前队伍从大地图中清除
                            int posx = int.Parse(当前操作的对象.transform.parent.name.Split(',')[0]);
                            int posy = int.Parse(当前操作的对象.transform.parent.name.Split(',')[1]);
                            // Both grids are cleared together so neither still shows the team at
                            // its origin.
                            单例模式<玩家>.单例.大地图[posx, posy] = null;
                            单例模式<数据>.单例.大地图战场队伍[posx, posy] = null;

                            // SetParent with one argument keeps the world position, so the object
                            // now sits offset from its new cell and state 1 slides its
                            // anchoredPosition back to zero.
                            当前操作的对象.transform.SetParent(当前对象战场脚本.移动后父元素);
                            // An overriding Canvas with sortingOrder 1 draws the sliding label
                            // above the other cells; state 1 removes it on arrival.
                            当前操作的对象.gameObject.AddComponent<Canvas>().overrideSorting = true;
                            当前操作的对象.gameObject.GetComponent<Canvas>().sortingOrder = 1;
                            移动状态 = 1;
                            return;
                        }
                        else if (移动状态 == 1)
                        {
                            // Vector2.MoveTowards lands exactly on its target, so this equality is
                            // reached. At 300 units per second, an offset of 150 takes about half
                            // a second.
                            if (当前操作的对象.GetComponent<RectTransform>().anchoredPosition == Vector2.zero)
                            {
                                Destroy(当前操作的对象.gameObject.GetComponent<Canvas>());
                                int posx = int.Parse(当前操作的对象.transform.parent.name.Split(',')[0]);
                                int posy = int.Parse(当前操作的对象.transform.parent.name.Split(',')[1]);
                                // An empty data cell ends the move through 更新队伍位置. An occupied one
                                // leads to state 2, with 战斗结束 cleared first so state 2 opens a
                                // battle instead of reading an old result.
                                if (单例模式<玩家>.单例.大地图[posx, posy] == null)
                                {
                                    当前对象战场脚本.更新队伍位置();
                                    移动状态 = 0;
                                    执行对象下标++;
                                    return;
                                }
                                 else
                                {
                                    //因为双方都有选择权利 所以 如果执行下标在后面 执行早的会被覆盖掉 单例数据临时保存一下
                                    单例模式<数据>.单例.战斗结束 = false;
                                    移动状态 = 2;
                                    return;
                                }   
                            }

                            //向目的地移动
                            当前操作的对象.GetComponent<RectTransform>().anchoredPosition =
                                Vector2.MoveTowards(当前操作的对象.GetComponent<RectTransform>().anchoredPosition, Vector2.zero, 300 * Time.deltaTime);
                        }
                        else if (移动状态 == 2)
                        {
                            int posx = int.Parse(当前操作的对象.transform.parent.name.Split(',')[0]);
                            int posy = int.Parse(当前操作的对象.transform.parent.name.Split(',')[1]);
                            // State 2 runs twice per battle: first with 战斗结束 false to open the
                            // battle and pause, then, once Update runs again with 战斗结束 true, to
                            // apply the result. posx and posy name the contested cell, because the
                            // mover is already parented there.
                            if (单例模式<数据>.单例.战斗结束)
                            {
                                // 战斗结果 0 gives the cell to 参加战斗的玩家队伍, whichever side moved, and
                                // any other value gives it to 参加战斗的敌人队伍. The winner's 回合指令 becomes
                                // 0, and the loser is destroyed and flagged 战败; Destroy takes
                                // effect at the end of the frame, so the flag still reaches its
                                // component.
                                if (单例模式<数据>.单例.战斗结果 == 0)
                                {
                                    单例模式<玩家>.单例.大地图[posx, posy] = 单例模式<数据>.单例.参加战斗的玩家队伍.d;
                                    单例模式<数据>.单例.大地图战场队伍[posx, posy] = 单例模式<数据>.单例.参加战斗的玩家队伍;
                                    单例模式<数据>.单例.参加战斗的玩家队伍.更新队伍位置();
                                    单例模式<数据>.单例.参加战斗的玩家队伍.回合指令 = 0;

                                    Destroy(单例模式<数据>.单例.参加战斗的敌人队伍.gameObject);
                                    单例模式<数据>.单例.参加战斗的敌人队伍.战败 = true;
                                }
                                else
                                {
                                    //攻方赢
                                    单例模式<玩家>.单例.大地图[posx, posy] = 单例模式<数据>.单例.参加战斗的敌人队伍.d;
                                    单例模式<数据>.单例.大地图战场队伍[posx, posy] = 单例模式<数据>.单例.参加战斗的敌人队伍;
                                    单例模式<数据>.单例.参加战斗的敌人队伍.更新队伍位置();
                                    单例模式<数据>.单例.参加战斗的敌人队伍.回合指令 = 0;

                                    Destroy(单例模式<数据>.单例.参加战斗的玩家队伍.gameObject);
                                    单例模式<数据>.单例.参加战斗的玩家队伍.战败 = true;
                                }

                                // Clearing the flag here keeps the next contested arrival from
                                // reading this battle's result.
                                单例模式<数据>.单例.战斗结束 = false;
                                判断任务是否结束();
                                移动状态 = 0;
                                执行对象下标++;
                            }
                            else 
                            {
                                // Pausing here keeps Update from re-entering state 2 on every
                                // frame while the battle screen is open.
                                大地图状态 = false;
                                //当前对象是属于哪个阵营  (队伍类 d1 , 队伍类 d2) 
                                if (当前对象战场脚本.d.阵营 == 0)
                                {
                                    // Camp 0 is the player side: the mover becomes 参加战斗的玩家队伍 and
                                    // the occupant becomes the enemy. Otherwise the roles swap, so
                                    // 触发战斗 gets the player team first in both cases.
                                    单例模式<数据>.单例.参加战斗的玩家队伍 = 当前对象战场脚本;
                                    单例模式<数据>.单例.参加战斗的敌人队伍 = 单例模式<数据>.单例.大地图战场队伍[posx, posy];
                                    触发战斗(当前对象战场脚本.d, 单例模式<玩家>.单例.大地图[posx, posy]);
                                }
                                else
                                {
                                    单例模式<数据>.单例.参加战斗的玩家队伍 = 单例模式<数据>.单例.大地图战场队伍[posx, posy];
                                    单例模式<数据>.单例.参加战斗的敌人队伍 = 当前对象战场脚本;
                                    触发战斗(单例模式<玩家>.单例.大地图[posx, posy], 当前对象战场脚本.d);
                                }
                            }
                        }
                    }
                    else //移动回合结束后
                    {
                        //如果友军是待命指令的话 会加10点士气
                        当前对象战场脚本.d.士气 += 10;

                        // This also covers a team stopped by a same-camp target, which ends its
                        // move without changing cells.
                        移动状态 = 0;
                        执行对象下标++;
                    }

                }
                else
                {
                    // Null entries are skipped, both those nulled at the end of an earlier round
                    // and destroyed objects, which Unity compares equal to null.
                    执行对象下标++;
                }
            }
            else  //轮次后
            {
                // 每一轮结束移除为空的对象
                for (int i = 0, imax = 移动角色列表.Count; i < imax; i++)
                {
                    // Entries are nulled rather than removed so the list's length and order stay
                    // fixed for the next round.
                    if (移动角色列表[i] != null && 移动角色列表[i].GetComponent<战场队伍>().战败)
                    {
                        移动角色列表[i] = null;
                    }
                }
                //重置指令信息
                foreach (GameObject item in 移动角色列表)
                {
                    if (item != null)
                    {
                        // Clearing 玩家已经操作过 lets 全军冲锋 order each team again next round. Dragging
                        // comes back only for camp 0, since only player objects carry 拖拽战场队伍.
                        item.GetComponent<战场队伍>().玩家已经操作过 = false;

                        if (item.GetComponent<战场队伍>().d.阵营 == 0)
                        {
                            item.GetComponent<战场队伍>().拖拽状态(true);
                        }
                    }
                }

                // The round is over: Update goes idle and the buttons come back until 开始回合 is
                // pressed again.
                大地图状态 = false;

                开始回合按钮.interactable = true;
                全军冲锋按钮.interactable = true;
                全军待命按钮.interactable = true;
                全军撤退按钮.interactable = true;
            }
        }
    }

    /// <summary>
    /// Checks the player count first. The checks are independent, so both settlements run, failure
    /// then success, if both counts are zero.
    /// </summary>
    private void 判断任务是否结束() 
    {
        if (单例模式<数据>.单例.玩家队伍数量 == 0)
        {
            大地图状态 = false;
            任务结算(0);
        }
        if (单例模式<数据>.单例.敌人队伍数量 == 0)
        {
            大地图状态 = false;
            任务结算(1);
        }
    }

    /// <summary>
    /// v selects the outcome: 0 is failure, 1 is success and any other value is retreat. The method
    /// updates the player's record, writes the result and description texts, offers rank choices or
    /// a retreat button where needed, and finally clears every player team slot except index 0.
    /// </summary>
    public void 任务结算( int v )
    {
        //给玩家结算然后结束这件事情
        单例模式<玩家>.单例.战役[0]++;
        // 战役[0] counts every settlement; index 1 counts v == 1, and index 2 counts every other
        // value, failures included.
        单例模式<玩家>.单例.战役[v == 1 ? 1 : 2]++;
        任务结算页面.SetActive(true);
        // The plain confirm button is shown by default; 结算操作按钮 and 撤退事件 hide it when a choice is
        // needed.
        任务结算页面.transform.Find("结算面板/确定按钮").gameObject.SetActive(true);
        任务结算页面.transform.Find("结算面板/结算操作").gameObject.SetActive(false);


        string result;
        string des;
        if (v == 0) 
        {
            result = "任务失败" ;
            des = "你侥幸捡回一条命,任务由其他人接手继续完成,你回家好好休养待命。";
            //不让军功等级再降级
            if (单例模式<玩家>.单例.军功 < 单例模式<玩家>.单例.当前官职.军功要求)
            {
                // Finds the demotion target. Only ranks whose 军功要求 the current merit meets are
                // kept: a higher 等级 replaces the list, and an equal 等级 is appended. For example,
                // with merit 50, ranks needing 20 and 40 at levels 1 and 2 leave the level-2 rank
                // alone.
                System.Collections.Generic.List<官职类> zu = new System.Collections.Generic.List<官职类>();
                foreach (System.Collections.Generic.KeyValuePair<string, 官职类> item in 单例模式<数据>.单例.官职列表)
                {
                    // The first affordable rank seeds zu. Every entry in zu shares one 等级, so each
                    // later affordable rank is compared with zu[0] only.
                    if (zu.Count == 0 && item.Value.军功要求 <= 单例模式<玩家>.单例.军功)
                    {
                        zu.Add(item.Value);
                    }
                    else if (item.Value.军功要求 <= 单例模式<玩家>.单例.军功)
                    {
                        if (item.Value.等级 > zu[0].等级)
                        {
                            zu.Clear();
                            zu.Add(item.Value);
                        }
                        else if (item.Value.等级 == zu[0].等级)
                        {
                            zu.Add(item.Value);
                        }
                    }
                }
                // Shows the change from the current rank's 指挥队伍 to that of the first candidate,
                // then offers all candidates of that 等级 through 结算操作按钮.
                des += "\n因军功不足你被降职\n你的领兵数减少" + 单例模式<玩家>.单例.当前官职.指挥队伍 + " → " + zu[0].指挥队伍;
                单例模式<玩家>.单例.官职变动(0);
                结算操作按钮(zu);
            }
        }
        else if (v == 1)
        {
            // The reward is added before the promotion and demotion checks, so both compare
            // against the new 军功. For example, 军功 80 plus 任务奖励 30 gives 110, which passes a next
            // rank needing 100.
            单例模式<玩家>.单例.军功 += 单例模式<玩家>.单例.当前任务.任务奖励;
            result = "任务成功";
            des = "任务奖励：" + 单例模式<玩家>.单例.当前任务.任务奖励 + "军功";
            des += "\n你的军功达到" + 单例模式<玩家>.单例.军功;

            // Promotion is checked against the first next-stage rank only, when there is one. All
            // next-stage ranks are then offered as choices.
            if (单例模式<玩家>.单例.下一阶段官职.Count > 0 && 单例模式<玩家>.单例.军功 >= 单例模式<数据>.单例.官职列表[单例模式<玩家>.单例.下一阶段官职[0]].军功要求)
            {
                //获取等待提拔列表
                des += "\n你获得了提拔\n你的领兵数增加" + 单例模式<玩家>.单例.当前官职.指挥队伍 + "→" + 单例模式<数据>.单例.官职列表[单例模式<玩家>.单例.下一阶段官职[0]].指挥队伍;
                //生成可选官职列表
                int max = 单例模式<玩家>.单例.下一阶段官职.Count;

                System.Collections.Generic.List<官职类> sx = new System.Collections.Generic.List<官职类>();
                for (int i = 0; i < max; i++)
                {
                    // Each key in 下一阶段官职 looks up its 官职类 in 官职列表, and each becomes one button.
                    sx.Add(单例模式<数据>.单例.官职列表[单例模式<玩家>.单例.下一阶段官职[i]]);
                }
                结算操作按钮(sx);
            }

            // Runs after the promotion check and uses the same candidate search as the failure
            // branch.
            if (单例模式<玩家>.单例.军功 < 单例模式<玩家>.单例.当前官职.军功要求)
            {
                System.Collections.Generic.List<官职类> zu = new System.Collections.Generic.List<官职类>();
                foreach (System.Collections.Generic.KeyValuePair<string, 官职类> item in 单例模式<数据>.单例.官职列表)
                {
                    if (zu.Count == 0 && item.Value.军功要求 <= 单例模式<玩家>.单例.军功)
                    {
                        zu.Add(item.Value);
                    }
                    else if (item.Value.军功要求 <= 单例模式<玩家>.单例.军功)
                    {
                        if (item.Value.等级 > zu[0].等级)
                        {
                            zu.Clear();
                            zu.Add(item.Value);
                        }
                        else if(item.Value.等级 == zu[0].等级)
                        {
                            zu.Add(item.Value);
                        }
                    }
                }
                des += "\n因军功不足你被降职\n你的领兵数减少" + 单例模式<玩家>.单例.当前官职.指挥队伍 + " → " + zu[0].指挥队伍;
                单例模式<玩家>.单例.官职变动(0);
                结算操作按钮(zu);
            }

            // 任务类型 1 is the only case that advances 当前剧情.
            if (单例模式<玩家>.单例.当前任务.任务类型 == 1)
            {
                单例模式<玩家>.单例.当前剧情 ++;
            }
        }
        else 
        {
            result = "全军撤退";
            des = "撤退后不会有任何军功奖励,调遣的队伍兵权也要上交。";

            // On retreat, only zu[0] is passed on, so no choice among ranks of equal 等级 is
            // offered. Without a demotion, 撤退事件 is called with no rank.
            if (单例模式<玩家>.单例.军功 < 单例模式<玩家>.单例.当前官职.军功要求)
            {
                System.Collections.Generic.List<官职类> zu = new System.Collections.Generic.List<官职类>();
                foreach (System.Collections.Generic.KeyValuePair<string, 官职类> item in 单例模式<数据>.单例.官职列表)
                {
                    if (zu.Count == 0 && item.Value.军功要求 <= 单例模式<玩家>.单例.军功)
                    {
                        zu.Add(item.Value);
                    }
                    else if (item.Value.军功要求 <= 单例模式<玩家>.单例.军功)
                    {
                        if (item.Value.等级 > zu[0].等级)
                        {
                            zu.Clear();
                            zu.Add(item.Value);
                        }
                        else if (item.Value.等级 == zu[0].等级)
                        {
                            zu.Add(item.Value);
                        }
                    }
                }
                des += "\n撤退后因军功不足你将会被降职\n你的领兵数减少" + 单例模式<玩家>.单例.当前官职.指挥队伍 + " → " + zu[0].指挥队伍;
                单例模式<玩家>.单例.官职变动(0);
                撤退事件(zu[0]);
            }
            else
            {
                撤退事件();
            }

        }

        // The texts are written after the branches so each branch only builds result and des.
        任务结算页面.transform.Find("结算面板/结算结果").GetComponent<UnityEngine.UI.Text>().text = result;
        任务结算页面.transform.Find("结算面板/结算内容").GetComponent<UnityEngine.UI.Text>().text = des;

        //只保留主力队伍 任务结算清除其他队伍
        for (int j = 0; j < 10; j++)
        {
            // Slot 0 of 玩家队伍 is kept and slots 1 to 9 are cleared, which needs the array to have
            // at least 10 slots.
            if (j > 0)
            {
                单例模式<玩家>.单例.玩家队伍[j] = null;
            }
        }
    }

    /// <summary>
    /// Swaps the confirm button for the choice area and fills 选择官职 with one button per rank in
    /// list, built from the 选择官职 prefab loaded through Resources.
    /// </summary>
    private void 结算操作按钮(System.Collections.Generic.List<官职类> list)
    {
        任务结算页面.transform.Find("结算面板/确定按钮").gameObject.SetActive(false);
        任务结算页面.transform.Find("结算面板/结算操作").gameObject.SetActive(true);

        // Destroy takes effect only at the end of the frame, so GetChild(i) still reaches every
        // old child while this loop runs up to the saved count.
        int childCountVar = 任务结算页面.transform.Find("结算面板/结算操作/选择官职").childCount;
        for (int i = 0; i < childCountVar; i++)
        {
            Destroy(任务结算页面.transform.Find("结算面板/结算操作/选择官职").GetChild(i).gameObject);
        }
        //加载选择官职的预制体
        GameObject item = Resources.Load<GameObject>("选择官职");

        int listCount = list.Count;
        for (int i = 0; i < listCount; i++)
        {
            // gz is declared inside the loop, so each listener captures its own rank.
            官职类 gz = list[i];
            GameObject temp = Instantiate(item, 任务结算页面.transform.Find("结算面板/结算操作/选择官职"));
            temp.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = gz.官职名称;
            temp.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=>
            {
                // Choosing a rank sets 官职名称, applies it through 官职() and 官职变动(1), then closes team
                // preparation and rebuilds the task list and page.
                单例模式<玩家>.单例.官职名称 = gz.官职名称;
                单例模式<玩家>.单例.官职();
                单例模式<玩家>.单例.官职变动(1);

                //成功结算之后这个队伍准备也可以关掉了
                单例模式<数据>.单例.队伍准备脚本.gameObject.SetActive(false);
                //生成新的任务列表
                单例模式<玩家>.单例.生成任务列表();
                单例模式<数据>.单例.领取任务脚本.初始化页面();
            });
        }
    }

    /// <summary>
    /// Shows only the retreat button; gz, when given, is the rank applied on click.
    /// </summary>
    public void 撤退事件(官职类 gz = null)
    {
        任务结算页面.transform.Find("结算面板/确定按钮").gameObject.SetActive(false);
        任务结算页面.transform.Find("结算面板/结算操作").gameObject.SetActive(false);
        任务结算页面.transform.Find("结算面板/撤退按钮").gameObject.SetActive(true);

        // Removing old listeners first keeps repeated retreats from stacking handlers on the same
        // button.
        任务结算页面.transform.Find("结算面板/撤退按钮/撤退").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        任务结算页面.transform.Find("结算面板/撤退按钮/撤退").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=>
        {
            任务结算页面.SetActive(false);
            任务结算页面.transform.Find("结算面板/撤退按钮").gameObject.SetActive(false);
            // Without gz, the player's rank is left unchanged.
            if (gz != null)
            {
                单例模式<玩家>.单例.官职名称 = gz.官职名称;
                单例模式<玩家>.单例.官职();
                单例模式<玩家>.单例.官职变动(1);
            }
            单例模式<数据>.单例.队伍准备脚本.gameObject.SetActive(false);
            单例模式<玩家>.单例.生成任务列表();
            单例模式<数据>.单例.领取任务脚本.初始化页面();
        });
    }

    /// <summary>
    /// Runs the same closing steps as a rank choice or the retreat button, with no rank change.
    /// </summary>
    public void 确定任务结算() 
    {
        //成功结算之后这个队伍准备也可以关掉了
        单例模式<数据>.单例.队伍准备脚本.gameObject.SetActive(false);
        //生成新的任务列表
        单例模式<玩家>.单例.生成任务列表();
        单例模式<数据>.单例.领取任务脚本.初始化页面();
    }

    /// <summary>
    /// d1 is always the player-side team and d2 the enemy-side one, in the order Update passes
    /// them.
    /// </summary>
    private void 触发战斗(队伍类 d1, 队伍类 d2) 
    {
        单例模式<数据>.单例.双方战场脚本.初始化战场页面(d1, d2);
    }

    /// <summary>
    /// Starts a round: resets the cursor and move state and locks the four buttons. It then runs
    /// 扣除食物 and 回到原地 for each live team, turns off player dragging, shuffles the order and opens
    /// the Update gate.
    /// </summary>
    public void 开始回合()
    {
        执行对象下标 = 0;
        移动状态 = 0;

        开始回合按钮.interactable = false;
        全军冲锋按钮.interactable = false;
        全军待命按钮.interactable = false;
        全军撤退按钮.interactable = false;

        //开始扣除食物
        //重置回到原点
        for (int i = 0, imax = 移动角色列表.Count; i < imax; i++)
        {
            if (移动角色列表[i] != null)
            {
                移动角色列表[i].GetComponent<战场队伍>().扣除食物();
                移动角色列表[i].GetComponent<战场队伍>().回到原地();
                if (移动角色列表[i].GetComponent<拖拽战场队伍>() != null)
                {
                    移动角色列表[i].GetComponent<拖拽战场队伍>().enabled = false;
                }
            }
        }
        //打乱列表
        打乱移动列表();
        //开始执行移动
        大地图状态 = true;
    }

    /// <summary>
    /// Swaps each position with one drawn by Random.Range(0, max), whose integer upper bound is
    /// exclusive, so any index from 0 to max-1 can be chosen. With max 0 the loop does nothing.
    /// </summary>
    private void 打乱移动列表()
    {
        int max = 移动角色列表.Count;
        for (int i = 0; i < max; i++)
        {
            int randomIndex = Random.Range(0, max);
            GameObject temp = 移动角色列表[i];
            移动角色列表[i] = 移动角色列表[randomIndex];
            移动角色列表[randomIndex] = temp;
        }
    }

    /// <summary>
    /// Gives an advance order toward 敌人队伍列表 to each player team that is not yet ordered this round
    /// and not 战败, then marks it ordered so a second press skips it.
    /// </summary>
    public void 全军冲锋()
    {
        foreach (战场队伍 item in 玩家队伍列表)
        {
            if (item.玩家已经操作过 == false && item.战败 == false)
            {
                item.选择距离自己和敌人最近的位置(敌人队伍列表);
                item.玩家已经操作过 = true;
            }
        }
    }

    /// <summary>
    /// Resets every player team in the list, defeated or not, to 待命指令 and makes it draggable again.
    /// </summary>
    public void 全军待命()
    {
        foreach (战场队伍 item in 玩家队伍列表)
        {
            item.玩家已经操作过 = false;
            item.待命指令();
            item.拖拽状态(true);
        }
    }

    /// <summary>
    /// v is the map side length. The lists are rebuilt before placement so teams from a previous
    /// map are not carried over; placement then fills the singleton grids and the team counts.
    /// </summary>
    public void 初始化地图战场(int v)
    {
        玩家队伍列表 = new System.Collections.Generic.List<战场队伍>();
        敌人队伍列表 = new System.Collections.Generic.List<战场队伍>();
        移动角色列表 = new System.Collections.Generic.List<GameObject>();

        地图大小 = v;
        初始化大地图(地图大小);

        摆放玩家队伍(地图大小);
        摆放敌人队伍(地图大小);

        大地图状态 = false;

        开始回合按钮.interactable = true;
        全军冲锋按钮.interactable = true;
        全军待命按钮.interactable = true;
        全军撤退按钮.interactable = true;

    }

    //初始化大地图
    private void 初始化大地图(int 地图大小)
    {
        int childCountVar = 大地图容器.childCount;
        for (int i = 0; i < childCountVar; i++)
        {
            Destroy(大地图容器.GetChild(i).gameObject);
        }

        // Setting constraintCount to the size makes the GridLayoutGroup place 地图大小 cells per
        // constrained line, so the 地图大小 × 地图大小 cells form a square.
        大地图容器.GetComponent<UnityEngine.UI.GridLayoutGroup>().constraintCount = 地图大小;

        for (int y = 0; y < 地图大小; y++)
        {
            for (int x = 0; x < 地图大小; x++)
            {
                GameObject 地图格子 = Instantiate(地图格子预制体, 大地图容器);
                单例模式<数据>.单例.大地图容器[y, x] = 地图格子.transform;
                // The name "y,x" is the only link from a cell back to its grid indices; the click
                // handler here and Update both parse it.
                地图格子.name = y + "," + x;
                地图格子.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    int posx = int.Parse(地图格子.name.Split(',')[0]);
                    int posy = int.Parse(地图格子.name.Split(',')[1]);
                    // Clicking a cell selects it with whatever 大地图 holds there, which is null for
                    // an empty cell.
                    初始选中队伍(地图格子.transform, 单例模式<玩家>.单例.大地图[posx, posy]);
                });
            }
        }
    }

    //摆放玩家队伍
    private void 摆放玩家队伍(int 地图大小)
    {
        // The middle index: a map of 7 gives ceil(3.5)-1 = 3.
        int 中间位置 = Mathf.CeilToInt(地图大小 / 2.0f) - 1;
        //中军开始的坐标
        Vector2 center = new Vector2(0, 中间位置);

        //组合列表生成
        int count = 单例模式<玩家>.单例.指挥队伍数;
        // Only non-null slots are placed, in array order, and the loop below reads the first count
        // of them, so at least 指挥队伍数 teams must be assigned.
        队伍类[] 在编队伍 = System.Array.FindAll(单例模式<玩家>.单例.玩家队伍, d => d != null);

        System.Collections.Generic.List<Vector2> weizhi = new System.Collections.Generic.List<Vector2>();

        int addV = 0;
        for (int i = 0; i < count; i++)
        {
            // Builds positions outward from center: each pass adds center+addV and center-addV
            // along the second axis and skips duplicates. Once addV passes 2, that pass adds
            // nothing and moves center one step along the first axis. For count 4 and a middle of
            // 3, this gives (0,3), (0,4), (0,2), (0,5), (0,1) and then a shift to (1,3): 5
            // positions, at least count.
            if (中间位置 + addV > 中间位置 + 2)
            {
                addV = 0;
                center = new Vector2(center.x + 1, 中间位置);
            }
            else
            {
                if(weizhi.Contains(center + new Vector2(0,addV)) == false)
                {
                    weizhi.Add(center + new Vector2(0, addV));
                }
                if (weizhi.Contains(center - new Vector2(0, addV)) == false)
                {
                    weizhi.Add(center - new Vector2(0, addV));
                }                
                addV++;
            }
        }


        单例模式<数据>.单例.玩家队伍数量 = 0;

        string color;

        for (int i = 0; i < count; i++)
        {
            if (i == 0)
            {
                // The first placed team gets its own color and is selected when the map opens.
                color = "#f1ff4f";
            }
            else
            {
                color = "#ffffff";
            }
            队伍类 队伍 = 在编队伍[i];
            
            Transform queding = 单例模式<数据>.单例.大地图容器[(int)weizhi[i].x, (int)weizhi[i].y];
            单例模式<玩家>.单例.大地图[(int)weizhi[i].x, (int)weizhi[i].y] = 队伍;
            队伍.x = (int)weizhi[i].x;
            队伍.y = (int)weizhi[i].y;


            GameObject 玩家队伍 = Instantiate(地图队伍预制体, queding);
            单例模式<数据>.单例.玩家队伍数量 ++;

            // The label shows 队伍人数 and 队长官职 in a rich-text color. The added Button moves the
            // highlight to the team's cell, and only player teams also get 拖拽战场队伍.
            玩家队伍.GetComponent<UnityEngine.UI.Text>().text = "<color=" + color + ">(" + 队伍.队伍人数 + ")\n" + 队伍.队长官职 + "</color>";

            玩家队伍.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                初始选中队伍(玩家队伍.transform.parent, 队伍);
            });

            if (i == 0) 
            {
                初始选中队伍(玩家队伍.transform.parent, 队伍);
            }

            玩家队伍.AddComponent<战场队伍>().初始化队伍状态(队伍, color , 地图大小);
            玩家队伍.AddComponent<拖拽战场队伍>().初始化队伍数据(队伍, 地图大小);
            玩家队伍列表.Add(玩家队伍.GetComponent<战场队伍>());
            移动角色列表.Add(玩家队伍);
            // The cell is written in both 大地图 and 大地图战场队伍, so Update can find either the data or
            // the component when a battle starts there.
            单例模式<数据>.单例.大地图战场队伍[(int)weizhi[i].x, (int)weizhi[i].y] = 玩家队伍.GetComponent<战场队伍>();
        }

    }

    //摆放敌人队伍
    private void 摆放敌人队伍(int 地图大小)
    {
        // Mirrors 摆放玩家队伍 from the last index of the first axis, stepping toward lower indices when
        // a line fills. Enemies get one color, no drag component and no initial selection.
        int 中间位置 = Mathf.CeilToInt(地图大小 / 2.0f) - 1;
        //中军开始的坐标
        Vector2 center = new Vector2(地图大小 - 1, 中间位置);

        //组合列表生成
        int count = 单例模式<玩家>.单例.当前任务.敌人队伍.Count;
        System.Collections.Generic.List<Vector2> weizhi = new System.Collections.Generic.List<Vector2>();

        int addV = 0;
        for (int i = 0; i < count; i++)
        {
            if (中间位置 + addV > 中间位置 + 2)
            {
                addV = 0;
                center = new Vector2(center.x - 1, 中间位置);

            }
            else
            {
                if (weizhi.Contains(center + new Vector2(0, addV)) == false)
                {
                    weizhi.Add(center + new Vector2(0, addV));
                }
                if (weizhi.Contains(center - new Vector2(0, addV)) == false)
                {
                    weizhi.Add(center - new Vector2(0, addV));
                }
                addV++;
            }
        }
        单例模式<数据>.单例.敌人队伍数量 = 0;
        //单例数据节点绑定
        string color = "#69fdff";
        for (int i = 0; i < count; i++)
        {
            // Team data comes from 当前任务.敌人队伍 in order, and each team is written to its cell in
            // both grids.
            队伍类 队伍 = 单例模式<玩家>.单例.当前任务.敌人队伍[i];
            //敌人队伍
            Transform queding = 单例模式<数据>.单例.大地图容器[(int)weizhi[i].x, (int)weizhi[i].y];
            //数据数据绑定
            单例模式<玩家>.单例.大地图[(int)weizhi[i].x, (int)weizhi[i].y] = 队伍;
            队伍.x = (int)weizhi[i].x;
            队伍.y = (int)weizhi[i].y;


            GameObject 敌人队伍 = Instantiate(地图队伍预制体, queding);
            单例模式<数据>.单例.敌人队伍数量++;
            敌人队伍.GetComponent<UnityEngine.UI.Text>().text = "<color=" + color + ">(" + 队伍.队伍人数 + ")\n" + 队伍.队长官职 + "</color>";

            敌人队伍.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                初始选中队伍(敌人队伍.transform.parent , 队伍);
            });

            敌人队伍.AddComponent<战场队伍>().初始化队伍状态(队伍, color, 地图大小);
            敌人队伍列表.Add(敌人队伍.GetComponent<战场队伍>());
            移动角色列表.Add(敌人队伍);
            单例模式<数据>.单例.大地图战场队伍[(int)weizhi[i].x, (int)weizhi[i].y] = 敌人队伍.GetComponent<战场队伍>();
        }
    }


    /// <summary>
    /// 初始大地图 - 选中队伍
    /// </summary>
    /// <param name="t"></param>
    /// <param name="d"></param>
    public void 初始选中队伍(Transform t , 队伍类 d)
    {
        // The highlight is created once under the first clicked cell. After that it is reparented,
        // centered and made the first sibling, so it draws beneath the cell's team label.
        if (选中地图格子 == null) 
        {
            选中地图格子 = Instantiate(选中地图格子预制体, t);
        }
        选中地图格子.transform.SetParent(t);
        选中地图格子.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        选中地图格子.transform.SetAsFirstSibling();

        //UI干掉 初始化
        单例模式<数据>.单例.队伍准备脚本.初始化玩家辎重文本(d);
    }
}
