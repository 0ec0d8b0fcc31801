/*
 * Lets the player drag a squad label onto a reachable tile to give it a move order. Starting a
 * drag lifts the label off its tile, tints every reachable tile red and makes the label follow the
 * pointer. The drop either commits the move through the attached 战场队伍 and the map script or sends
 * the label back, and in every case clears the tint. 初始化队伍数据 must run first, and d.x, d.y must
 * hold the current tile for the range to be right.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class 拖拽战场队伍 : MonoBehaviour , IBeginDragHandler, IEndDragHandler, IDragHandler
{
    // 队伍数据
    private 队伍类 d;
    private int 地图大小;
    // 可移动容器
    List<Transform> 可移动范围;
    Transform 原父容器;

    战场队伍 战场脚本;

    /// <summary>
    /// This must run before any drag. 战场脚本 needs a 战场队伍 on the same object.
    /// </summary>
    public void 初始化队伍数据(队伍类 队伍,int 大小)
    {
        d = 队伍;
        地图大小 = 大小;
        战场脚本 = GetComponent<战场队伍>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The tile being left is kept here for a failed drop and on 战场队伍 for its 待命指令 and 回到原地.
        原父容器 = transform.parent;
        战场脚本.移动前父元素 = 原父容器;
        // The label moves out of its tile to the ancestor four levels up, so it can follow the
        // pointer outside the tile.
        transform.SetParent(transform.parent.parent.parent.parent);
        transform.position = eventData.position;
        // Without this, the drop raycast would hit the dragged label itself rather than the tile
        // or squad under the pointer.
        transform.GetComponent<CanvasGroup>().blocksRaycasts = false;
        // 可使用的格子有 上 下 左 右

        计算可移动范围();
    }

    /// <summary>
    /// Uses the same reach rule as 战场队伍.生成移动范围, but 阵营 1 is always taken as hostile and 阵营 0 as
    /// friendly. It collects tile Transforms from 数据.单例.大地图容器. Each direction has its own loop, so
    /// all +x tiles come first, then -x, +y and -y.
    /// </summary>
    void 计算可移动范围()
    {
        int 移动范围 = d.移动范围;

        可移动范围 = new List<Transform>();
        // 以自己（1，1）为中心点   上下左右 四个格子 （0，1）（2，1）（1，0）（1，2）

        for (int i = 1; i <= 移动范围; i++)
        {
            if (d.x + i < 地图大小)
            {
               // 当前格子为 空
                if(玩家.单例.大地图[d.x+i,d.y] == null)
                {
                    可移动范围.Add(数据.单例.大地图容器[d.x+i,d.y]);
                }
                else
                {
                    // 当前格子为 敌人
                    if(玩家.单例.大地图[d.x+i,d.y] != null && 玩家.单例.大地图[d.x + i, d.y].阵营 == 1)
                    {
                        可移动范围.Add(数据.单例.大地图容器[d.x + i, d.y]);
                    }
                    else if (玩家.单例.大地图[d.x + i, d.y] != null && 玩家.单例.大地图[d.x + i, d.y].阵营 == 0 && 数据.单例.大地图战场队伍[d.x + i, d.y].回合指令 == 1)
                    {
                        可移动范围.Add(数据.单例.大地图容器[d.x + i, d.y]);
                    }
                }
                
            }
        }

        for (int i = 1; i <= 移动范围; i++)
        {
            if(d.x-i >= 0)
            {
                if (玩家.单例.大地图[d.x - i, d.y] == null)
                {
                    可移动范围.Add(数据.单例.大地图容器[d.x - i, d.y]);
                }
                else
                {
                    if (玩家.单例.大地图[d.x - i, d.y] != null && 玩家.单例.大地图[d.x - i, d.y].阵营 == 1)
                    {
                        可移动范围.Add(数据.单例.大地图容器[d.x - i, d.y]);
                    }else if (玩家.单例.大地图[d.x - i, d.y] != null && 玩家.单例.大地图[d.x - i, d.y].阵营 == 0 && 数据.单例.大地图战场队伍[d.x - i, d.y].回合指令 == 1)
                    {
                        可移动范围.Add(数据.单例.大地图容器[d.x - i, d.y]);
                    }
                }
                
            }
        }

        for (int i = 1; i <= 移动范围; i++)
        {

            if (d.y + i < 地图大小)
            {
                if (玩家.单例.大地图[d.x, d.y + i] == null)
                {
                    可移动范围.Add(数据.单例.大地图容器[d.x, d.y + i]);
                }
                else
                {
                    if (玩家.单例.大地图[d.x, d.y + i] != null && 玩家.单例.大地图[d.x, d.y + i].阵营 == 1)
                    {
                        可移动范围.Add(数据.单例.大地图容器[d.x, d.y + i]);
                    }
                    else if (玩家.单例.大地图[d.x, d.y + i] != null && 玩家.单例.大地图[d.x, d.y + i].阵营 == 0 && 数据.单例.大地图战场队伍[d.x, d.y + i].回合指令 == 1)
                    {
                        可移动范围.Add(数据.单例.大地图容器[d.x, d.y + i]);
                    }
                }
            }
        }
        for (int i = 1; i <= 移动范围; i++)
        {
            if (d.y - i >= 0)
            {
                if (玩家.单例.大地图[d.x, d.y - i] == null)
                {
                    可移动范围.Add(数据.单例.大地图容器[d.x, d.y - i]);
                }
                else
                {
                    if (玩家.单例.大地图[d.x, d.y - i] != null && 玩家.单例.大地图[d.x, d.y - i].阵营 == 1)
                    {
                        可移动范围.Add(数据.单例.大地图容器[d.x, d.y - i]);
                    }
                    else if (玩家.单例.大地图[d.x, d.y - i] != null && 玩家.单例.大地图[d.x, d.y - i].阵营 == 0 && 数据.单例.大地图战场队伍[d.x, d.y - i].回合指令 == 1)
                    {
                        可移动范围.Add(数据.单例.大地图容器[d.x, d.y - i]);
                    }
                }
                
            }
        }
        // The red tint marks the drop targets; OnEndDrag turns the same list white again.
        可移动格子染色(Color.red);
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        Transform t;
        // A drop counts only on a reachable tile or on a squad label standing in one. Anything
        // else, including a drop over nothing, puts the label back on the tile it came from.
        if(eventData.pointerCurrentRaycast.gameObject != null)
        {
            // Dropping onto another squad's label targets that squad's tile, if it is reachable.
            if (eventData.pointerCurrentRaycast.gameObject.name == "大地图队伍(Clone)" && 可移动范围.Contains(eventData.pointerCurrentRaycast.gameObject.transform.parent))
            {
                t = eventData.pointerCurrentRaycast.gameObject.transform.parent;

                // A successful drop locks the label grey, sets a move order, marks the squad as
                // handled this turn and passes the tile and squad data to the map script.
                战场脚本.移动后父元素 = t;
                战场脚本.拖拽状态(false);
                战场脚本.回合指令 = 1; 
                transform.SetParent(t);
                战场脚本.玩家已经操作过 = true;
                数据.单例.战场地图脚本.初始选中队伍(t, d);
            }
            else if (可移动范围.Contains(eventData.pointerCurrentRaycast.gameObject.transform))
            {
                t = eventData.pointerCurrentRaycast.gameObject.transform;

                战场脚本.移动后父元素 = t;
                战场脚本.拖拽状态(false);
                transform.SetParent(t);
                战场脚本.回合指令 = 1;
                战场脚本.玩家已经操作过 = true;
                数据.单例.战场地图脚本.初始选中队伍(t, d);
            }
            else
            {
                transform.SetParent(原父容器);
            }
        }
        else
        {
            transform.SetParent(原父容器);
        }
        
        // Whatever the outcome, the label is centred in its parent and made hit-testable again.
        transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        transform.GetComponent<CanvasGroup>().blocksRaycasts = true;
        可移动格子染色(Color.white);
        
    }

    /// <summary>
    /// Every tile in the list must carry an Image. The list is the one built at the last drag
    /// start.
    /// </summary>
    void 可移动格子染色(Color c)
    {
        for (int i = 0; i < 可移动范围.Count; i++)
        {
            可移动范围[i].GetComponent<Image>().color = c;
        }
    }
}
