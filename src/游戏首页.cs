/*
 * Opens this page from a new player or a loaded save, then shows the sub-page for the saved scene
 * and saves again.
 */
using UnityEngine;

public class 游戏首页 : MonoBehaviour
{
    public GameObject 回主页面按钮;

    public void 进入游戏场景(int v)
    {
        gameObject.SetActive(true);

        if (v == 0)
        {
            玩家.单例.生成玩家();
        }
        else
        {
            存档.读取存档();
        }
        更新页面(玩家.单例.所在场景);
        存档.存储存档();
    }

    void 更新页面(int v)
    {
        数据.单例.领取任务脚本.gameObject.SetActive(false);
        数据.单例.文字剧情脚本.gameObject.SetActive(false);
        数据.单例.队伍准备脚本.gameObject.SetActive(false);
        数据.单例.游戏首页脚本.回主页面按钮.SetActive(false);
        // Scene 0 opens 领取任务脚本, 1 opens 文字剧情脚本 and 2 opens 队伍准备脚本 with argument 0; any other value
        // leaves every sub-page hidden.
        if (v == 0)
        {
            数据.单例.领取任务脚本.初始化页面();
        }else if (v == 1)
        {
            数据.单例.文字剧情脚本.初始化页面();
        }else if (v == 2)
        {
            数据.单例.队伍准备脚本.初始化页面(0);
        }
    }


    public void 回主页面()
    {
        // Going back is ignored while 战场地图脚本.大地图状态 is true.
        if (!数据.单例.战场地图脚本.大地图状态)
        {
            存档.存储存档();
            数据.单例.领取任务脚本.gameObject.SetActive(false);
            数据.单例.文字剧情脚本.gameObject.SetActive(false);
            数据.单例.队伍准备脚本.gameObject.SetActive(false);
            数据.单例.游戏首页脚本.回主页面按钮.SetActive(false);
            gameObject.SetActive(false);
            数据.单例.首页脚本.更新开始游戏按钮();
        }
        
    }
}
