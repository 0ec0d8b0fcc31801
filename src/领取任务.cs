/*
 * Runs the mission board. 初始化页面 sets 所在场景 to 0, shows this page and the 回主页面按钮, writes the three
 * player texts, rebuilds the mission entries and then calls 存档.存储存档. 更新任务面板 queues the old entries
 * for destruction and clones ten from the registered 任务 template, showing name, stars and start
 * button only where 任务列表 holds a mission; that button stores the mission, makes an empty square
 * 大地图 of its map size, hides this page and calls 文字剧情脚本.初始化页面.
 */
using UnityEngine;
using UnityEngine.UI;

public class 领取任务 : MonoBehaviour
{
    [SerializeField] Text[] 玩家属性文本;
    [SerializeField] Transform 任务容器;

    public void 初始化页面()
    {
        单例模式<玩家>.单例.所在场景 = 0;
        gameObject.SetActive(true);
        单例模式<数据>.单例.游戏首页脚本.回主页面按钮.SetActive(true);
        更新玩家面板();
        更新任务面板(0);
        存档.存储存档();
    }

    void 更新玩家面板()
    {
        玩家属性文本[0].text = "当前军功：" + 单例模式<玩家>.单例.军功 + "（" + 单例模式<玩家>.单例.下一等级需要军功 + "）";
        玩家属性文本[1].text = "当前官职：" + 单例模式<玩家>.单例.当前官职.官职名称;
        玩家属性文本[2].text = "指挥战役：" + 单例模式<玩家>.单例.战役[0] + " \t胜：" + 单例模式<玩家>.单例.战役[1] + "\t负：" + 单例模式<玩家>.单例.战役[2];
    }
    void 更新任务面板(int v)
    {
        GameObject 任务预制体 = Resources.Load("领取任务预制体/任务", typeof(GameObject)) as GameObject;
        // Destroy takes effect at frame end, so childCount and GetChild stay stable during this
        // loop.
        for (int i = 任务容器.childCount, j = 0; j < i; j++)
        {
            Destroy(任务容器.GetChild(j).gameObject);
        }
        for (int i = 0; i < 10; i++)
        {
            Transform 任务嵌套 = Instantiate(任务预制体, 任务容器).transform;
            任务类 任务 = 单例模式<玩家>.单例.任务列表[i];
            if (任务 != null)
            {
                任务嵌套.Find("任务名称").gameObject.SetActive(true);
                任务嵌套.Find("任务名称/Text").GetComponent<Text>().text = 任务.任务名称;

                任务嵌套.Find("任务难度").gameObject.SetActive(true);
                任务嵌套.Find("任务难度/Text").GetComponent<Text>().text = 任务.任务难度 + "星";

                任务嵌套.Find("领取任务").gameObject.SetActive(true);
                任务嵌套.Find("领取任务/开始游戏").GetComponent<Button>().onClick.RemoveAllListeners();
                任务嵌套.Find("领取任务/开始游戏").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    单例模式<玩家>.单例.当前任务 = 任务;
                    int 地图大小 = 任务.地图大小;
                    单例模式<玩家>.单例.大地图 = new 队伍类[地图大小, 地图大小];
                    单例模式<数据>.单例.领取任务脚本.gameObject.SetActive(false);
                    单例模式<数据>.单例.文字剧情脚本.初始化页面();
                });
            }
        }
    }
}
