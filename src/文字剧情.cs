/*
 * Shows the current task's 任务内容 with each literal "/n" turned into a line break, records scene 1
 * and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class 文字剧情 : MonoBehaviour
{
    [SerializeField]
    private Text 剧情文本;
    public void 初始化页面()
    {
        玩家.单例.所在场景 = 1;

        gameObject.SetActive(true);
        数据.单例.游戏首页脚本.回主页面按钮.SetActive(true);
        初始化剧情();
        存档.存储存档();
    }

    void 初始化剧情()
    {
        string s = 玩家.单例.当前任务.任务内容.Trim().Replace("/n","\n");

        剧情文本.text = s;
    }
}
