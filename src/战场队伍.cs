/*
 * Drives one squad label on the battle map: it shows the squad's 队伍人数 and 队长官职 as rich text,
 * tracks its tile before and after a move, and can pick a target tile by itself each turn. 更新队伍位置
 * reads the current tile from the parent's name and writes the squad into both shared grids. The
 * move logic then reads d.x, d.y and those grids, so 更新队伍位置 should run first each turn. 回合指令 is
 * shared state: other squads read it through the 数据 grid to decide whether a tile held by the same
 * 阵营 is still open.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class 战场队伍: MonoBehaviour
{
    // 队伍颜色
    string color;
    // 队伍数据
    public 队伍类 d;
    private Text txt;
    private int 地图大小;
    public Transform 移动前父元素;
    public Transform 移动后父元素;
    // 0代表待机状态  1代表移动命令
    public int 回合指令;
    // 是否在该回合操作过
    public bool 玩家已经操作过;

    public int 要获得的食物;
    public int 要获得的箭矢;
    public int 要获得的马匹;
    public bool 战败;
    /// <summary>
    /// Squads of 阵营 1 start with a move order and every other 阵营 starts waiting. The current parent
    /// becomes the starting tile, and the object must carry a Text component.
    /// </summary>
    public void 初始化队伍状态(队伍类 队伍, string 队伍颜色, int 大小 )
    {
        玩家已经操作过 = false;
        战败 = false;
        color = 队伍颜色;
        d = 队伍;
        if(d.阵营 == 1)
        {
            回合指令 = 1;
        }
        else
        {
            回合指令 = 0;
        }
        txt = GetComponent<Text>();
        地图大小 = 大小;
        移动前父元素 = transform.parent;
    }

    /// <summary>
    /// Switches the drag component on or off and recolours the label to match: the team colour
    /// while draggable, grey #a8a8a8 once locked.
    /// </summary>
    public void 拖拽状态(bool b)
    {
        gameObject.GetComponent<拖拽战场队伍>().enabled = b;
        if (b)
        {
           txt.text = string.Format("<color={0}>({1})\n{2}</color>", color,d.队伍人数, d.队长官职);
        }
        else
        {
            txt.text = string.Format("<color=#a8a8a8>({0})\n{1}</color>", d.队伍人数, d.队长官职);
        }
    }

    /// <summary>
    /// 按队伍人数扣除食物，食物不足时扣除士气
    /// </summary>
    public void 扣除食物()
    {
        // Example: 食物 50 with 队伍人数 80 leaves -30, which is clamped to 0 and costs 30 士气.
        d.食物 -= d.队伍人数;

        if (d.食物 < 0)
        {
            d.食物 = 0;
            d.士气 -= 30;
        }
    }
    /// <summary>
    /// Cancels a planned move: back to the starting tile, order reset to waiting, and dragging
    /// enabled again.
    /// </summary>
    public void 待命指令()
    {
        transform.SetParent(移动前父元素);
        transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        回合指令 = 0;
        拖拽状态(true);
    }

    /// <summary>
    /// Unlike 待命指令, this only snaps back and restores the coloured label; 回合指令 and the drag
    /// component are left as they are.
    /// </summary>
    public void 回到原地()
    {
        transform.SetParent(移动前父元素);
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        txt.text = string.Format("<color={0}>({1})\n{2}</color>", color, d.队伍人数, d.队长官职);
    }
    // 敌人进入地块时，会将该队伍转移到地块中
    public void 更新父元素(Transform t)
    {
        transform.SetParent(t);
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        txt.text = string.Format("<color={0}>({1})\n{2}</color>", color, d.队伍人数, d.队长官职);
    }

    // 目的为 在每次回合前 更新 该队伍 所有者地块  以及位置 位置
    public void 更新队伍位置()
    {
        // The parent tile's name must be two integers joined by a comma, such as "3,5"; any other
        // name makes int.Parse throw.
        int x = int.Parse(transform.parent.name.Split(',')[0]);
        int y = int.Parse(transform.parent.name.Split(',')[1]);

        单例模式<玩家>.单例.大地图[x, y] = d;
        单例模式<数据>.单例.大地图战场队伍[x, y] = this;
        d.x = x;
        d.y = y;
        // The tile now held becomes the new starting tile and any planned move is cleared, so each
        // turn starts from a waiting state.
        移动前父元素 = transform.parent;
        移动后父元素 = null;
        回合指令 = 0;
    }

    public void 选择距离自己和敌人最近的位置(List<战场队伍> l)
    {
        // A 阵营 1 squad whose 士气 is below 50 stays put instead of advancing.
        if (d.阵营 == 1 && d.士气 < 50)
        {
            回合指令 = 0;
            return;
        }

        回合指令 = 1;
        
        txt.text = string.Format("<color={0}>({1})\n{2}</color>", color, d.队伍人数, d.队长官职);

        int 移动范围 = d.移动范围;
        // 根据移动范围 将可移动的位置放到容器中
        移动前父元素 = transform.parent;
        // 获取当前可移动范围
        List<Vector2> 当前可移动的全部位置 = 生成移动范围(移动范围);
        // With no tile to move to, the squad stays put this turn.
        if (当前可移动的全部位置.Count == 0)
        {
            回合指令 = 0;
            return;
        }
        // 选择当前距离自己最近的敌人 以及下一次移动位置
        Vector2 距离我最近的敌人 = 选择敌人(l);
        Vector2 移动位置 = 选择格子(距离我最近的敌人, 当前可移动的全部位置);
        // Only 阵营 0 squads are placed on the chosen tile now and locked; other squads just record
        // the destination in 移动后父元素.
        移动后父元素 = 数据.单例.大地图容器[(int)移动位置.x,(int)移动位置.y];
        if (d.阵营 == 0)
        {
            transform.SetParent(移动后父元素);
            transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            拖拽状态(false);
        }
    }

    /// <summary>
    /// Returns the reachable tile with the smallest straight-line distance to the enemy, keeping
    /// the earlier tile on a tie. Example: from (2,2) with range 1 and the enemy at (5,2),
    /// candidates (3,2), (1,2), (2,3), (2,1) lie at 2, 4, about 3.16 and 3.16, so (3,2) wins.
    /// </summary>
    Vector2 选择格子(Vector2 距离我最近的敌人, List<Vector2> 当前可移动的全部位置)
    {
        Vector2 最近的格子 = 当前可移动的全部位置[0];
        
        foreach (var item in 当前可移动的全部位置)
        {
            if (Vector2.Distance(距离我最近的敌人, 最近的格子) > Vector2.Distance(距离我最近的敌人,item))
            {
                最近的格子 = item;
            }
        }

        return 最近的格子;
    }

    Vector2 选择敌人(List<战场队伍> l)
    {
        // l must hold a squad not defeated. Defeated squads are skipped, and on a tie the earliest
        // squad in l is kept.
        战场队伍 最近的敌人 = l.Find(x => x.战败 == false);

        int count = l.Count;
        if (count > 1)
        {
            Vector2 自己位置 = new Vector2(d.x, d.y);

            for (int i = 1; i < count; i++)
            {
                if (l[i].战败 == false && Vector2.Distance(自己位置, new Vector2(l[i].d.x, l[i].d.y)) < Vector2.Distance(自己位置, new Vector2(最近的敌人.d.x, 最近的敌人.d.y)))
                {
                    最近的敌人 = l[i];
                }
            }
        }

        return new Vector2(最近的敌人.d.x, 最近的敌人.d.y);
    }

    /// <summary>
    /// Walks the four axis directions out to 移动范围 steps, checking +x, -x, +y, -y at each step i, so
    /// the list is ordered by step and then direction. Occupied tiles do not stop the walk. A tile
    /// counts if it is empty, held by another 阵营, or held by a same-阵营 squad whose 回合指令 is 1;
    /// coordinates outside 0 to 地图大小-1 are skipped.
    /// </summary>
    List<Vector2> 生成移动范围(int 移动范围)
    {
        List<Vector2> l = new List<Vector2>();
        // 以自己（1，1）为中心点   上下左右 四个格子 （0，1）（2，1）（1，0）（1，2）
        for (int i = 1; i <= 移动范围; i++)
        {

            if (d.x + i < 地图大小)
            {
                if (玩家.单例.大地图[d.x + i, d.y] == null)
                {
                    l.Add(new Vector2(d.x + i, d.y));
                }
                else
                {
                    if (玩家.单例.大地图[d.x + i, d.y] != null && 玩家.单例.大地图[d.x + i, d.y].阵营 != d.阵营)
                    {
                        l.Add(new Vector2(d.x + i, d.y));
                    }
                    else if (玩家.单例.大地图[d.x + i, d.y] != null && 玩家.单例.大地图[d.x + i, d.y].阵营 == d.阵营 && 单例模式<数据>.单例.大地图战场队伍[d.x + i, d.y].回合指令 == 1)
                    {
                        l.Add(new Vector2(d.x + i, d.y));
                    }
                }

            }

            if (d.x - i >= 0)
            {
                if (玩家.单例.大地图[d.x - i, d.y] == null)
                {
                    l.Add(new Vector2(d.x - i, d.y));
                }
                else
                {
                    if (玩家.单例.大地图[d.x - i, d.y] != null && 玩家.单例.大地图[d.x - i, d.y].阵营 != d.阵营)
                    {
                        l.Add(new Vector2(d.x - i, d.y));
                    }
                    else if (玩家.单例.大地图[d.x - i, d.y] != null && 玩家.单例.大地图[d.x - i, d.y].阵营 == d.阵营 && 单例模式<数据>.单例.大地图战场队伍[d.x - i, d.y].回合指令 == 1)
                    {
                        l.Add(new Vector2(d.x - i, d.y));
                    }
                }
                
            }

            if (d.y + i < 地图大小)
            {
                if (玩家.单例.大地图[d.x, d.y + i] == null)
                {
                    l.Add(new Vector2(d.x, d.y + i));
                }
                else
                {
                    if (玩家.单例.大地图[d.x, d.y + i] != null && 玩家.单例.大地图[d.x, d.y + i].阵营 != d.阵营)
                    {
                        l.Add(new Vector2(d.x, d.y + i));
                    }
                    else if (玩家.单例.大地图[d.x, d.y + i] != null && 玩家.单例.大地图[d.x, d.y + i].阵营 == d.阵营 && 单例模式<数据>.单例.大地图战场队伍[d.x, d.y + i].回合指令 == 1)
                    {
                        l.Add(new Vector2(d.x, d.y + i));
                    }
                }

            }

            if (d.y - i >= 0)
            {
                if (玩家.单例.大地图[d.x, d.y - i] == null)
                {
                    l.Add(new Vector2(d.x, d.y - i));
                }
                else
                {
                    if (玩家.单例.大地图[d.x, d.y - i] != null && 玩家.单例.大地图[d.x, d.y - i].阵营 != d.阵营)
                    {
                        l.Add(new Vector2(d.x, d.y - i));
                    }
                    else if (玩家.单例.大地图[d.x, d.y - i] != null && 玩家.单例.大地图[d.x, d.y - i].阵营 == d.阵营 && 单例模式<数据>.单例.大地图战场队伍[d.x, d.y - i].回合指令 == 1)
                    {
                        l.Add(new Vector2(d.x, d.y - i));
                    }

                }
                
            }
        }
        return l;
    }
}
