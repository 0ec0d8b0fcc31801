/*
 * Moves this UI element toward a goal and, on arrival, calls 被攻击 on the unit at the target cell
 * before destroying itself. Movement and the hit happen only while 数据.单例.战场战斗开始 is true, so
 * clearing that flag freezes it in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class 文字 : MonoBehaviour
{
    public bool 开始移动;
    public Vector2 敌人位置;
    public Vector2 移动位置;
    public int 战力;
    public int 攻击来源;
    public float 移动速度;
    public int 攻击阵营;

    private RectTransform rt;

    public void 初始化(Vector2 目标位置, int 攻击战力, Vector2 位移, float 速度, int 阵营, int 来源)
    {
        rt = transform.GetComponent<RectTransform>();
        敌人位置 = 目标位置;
        // The goal is the current position minus 位移. Starting at (100,0) with 位移 (40,0), it
        // travels to (60,0).
        移动位置 = rt.anchoredPosition - 位移;
        攻击来源 = 来源;
        战力 = 攻击战力;
        移动速度 = 速度;
        攻击阵营 = 阵营;
        开始移动 = true;
    }

    void Update()
    {
        if (数据.单例.战场战斗开始)
        {
            if (开始移动)
            {
                // Vector2.MoveTowards lands exactly on the goal once the goal is within one step,
                // so this equality check ends the flight. At speed 200 with 0.1 s frames, each
                // frame covers 20 units.
                if (rt.anchoredPosition != 移动位置)
                {    // 文字移动
                    rt.anchoredPosition = Vector2.MoveTowards(rt.anchoredPosition, 移动位置, 移动速度 * Time.deltaTime);
                }
                else
                {
                    // 阵营 0 hits the enemy grid and any other value the player grid. An empty cell
                    // means no hit, but the object is still destroyed.
                    if (攻击阵营 == 0)
                    {
                        if (数据.单例.战场敌人队伍[(int)敌人位置.x, (int)敌人位置.y] != null)
                        {
                            数据.单例.战场敌人队伍[(int)敌人位置.x, (int)敌人位置.y].GetComponent<小兵战斗>().被攻击(攻击来源, 战力);
                        }
                    }
                    else
                    {
                        if (数据.单例.战场玩家队伍[(int)敌人位置.x, (int)敌人位置.y] != null)
                        {
                            数据.单例.战场玩家队伍[(int)敌人位置.x, (int)敌人位置.y].GetComponent<小兵战斗>().被攻击(攻击来源, 战力);
                        }
                    }
                    Destroy(gameObject);

                }
            }
        }
    }


}
