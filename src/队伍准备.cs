/*
 * Drives the pre-battle preparation screen, which has two views. The camp view shows command slots
 * for hiring or dismissing teams. The team view shows the main team's soldiers plus supply
 * purchases and hand-ins. 初始化页面 is the entry point, and 进队营地 rebuilds the UI whenever the player
 * toggles between the views. Click handlers read and write 单例模式<玩家>.单例 directly, then refresh the
 * merit and supply labels. A selection made in the camp view is kept in 玩家选中队伍, 选中队伍下标 and 选择的队伍文本
 * for the dismiss button. 开战 then hands off to the battle map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class 队伍准备 : MonoBehaviour
{
    /// <summary>
    /// Needs at least six entries: members, load, morale, food, arrows and horses, in that order.
    /// </summary>
    [SerializeField] Text[] 玩家辎重文本;
    [SerializeField] Button 切换队伍场景按钮;
    /// <summary>
    /// Index 0 is the camp page and index 1 is the team page.
    /// </summary>
    [SerializeField] GameObject[] 营地和队伍页面;
    [SerializeField] Text 军功和队伍文本;
    [SerializeField] GameObject 大地图面板;
    [SerializeField] GameObject 任务结算面板;
    [SerializeField] GameObject 营地队伍预制体;
    [SerializeField] GameObject 队伍单位预制体;
    [SerializeField] GameObject 选中营地队伍预制体;
    [SerializeField] Transform 招募容器;
    [SerializeField] GameObject 招募单位预制体;
    [SerializeField] GameObject 遣返按钮;
    [SerializeField] Text 遣返军功文本;
    [SerializeField] GameObject 上交物资按钮;
    // 玩家选中的队伍
    private 队伍类 玩家选中队伍;

    /// <summary>
    /// A single highlight object that is moved under whichever camp slot is selected, instead of
    /// being created again for each slot.
    /// </summary>
    private GameObject 选中营地光圈;
    private Text 选择的队伍文本;
    private int 选中队伍下标;

    /// <summary>
    /// A v of 0 opens the preparation views, and any other value goes straight to the map. Both
    /// paths size the map arrays from the current task, so 当前任务 must already be set, and both end
    /// by saving.
    /// </summary>
    public void 初始化页面(int v)
    {
        单例模式<玩家>.单例.所在场景 = 2;
        gameObject.SetActive(true);
        单例模式<数据>.单例.游戏首页脚本.回主页面按钮.SetActive(true);
        int 地图大小 = 单例模式<玩家>.单例.当前任务.地图大小;
        单例模式<数据>.单例.大地图容器 = new Transform[地图大小, 地图大小];
        单例模式<数据>.单例.大地图战场队伍 = new 战场队伍[地图大小, 地图大小];
        单例模式<数据>.单例.战斗结束 = false;

        if (v == 0)
        {
            大地图面板.SetActive(false);
            任务结算面板.SetActive(false);
            单例模式<玩家>.单例.调遣队伍编号 = 0;
            玩家选中队伍 = 单例模式<玩家>.单例.玩家队伍[0];
            进队营地(单例模式<玩家>.单例.所处队伍场景 == 0);
            更新军功和队伍文本();
        }
        else
        {
            大地图面板.SetActive(true);
            任务结算面板.SetActive(false);
            大地图面板.GetComponent<战场地图>().初始化地图战场(地图大小);
        }
        // 更新玩家辎重文本
        初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[0]);
        存档.存储存档();

    }

    void 更新军功和队伍文本()
    {
        // For example, 50 merit with 2 of 3 teams shows "军功：50\n队伍：2/3".
        军功和队伍文本.text = "军功：" + 单例模式<玩家>.单例.军功 +
            "\n队伍：" + 单例模式<玩家>.单例.指挥队伍数 + "/" + 单例模式<玩家>.单例.当前官职.指挥队伍;
    }

    /// <summary>
    /// A null team clears all six labels, which is how an empty or just-dismissed slot is shown.
    /// </summary>
    public void 初始化玩家辎重文本(队伍类 d)
    {
        string 队员文本 = "";
        string 负重文本 = "";
        string 士气文本 = "";
        string 食物文本 = "";
        string 箭矢文本 = "";
        string 马匹文本 = "";
        if (d != null)
        {
            队员文本 = "队员：" + d.队伍人数 + "/" + d.队伍人数上限;
            负重文本 = "负重：" + d.负重 + "/" + d.负重上限;
            士气文本 = "士气：" + d.士气 + "/" + d.士气上限;
            食物文本 = "食物：" + d.食物;
            箭矢文本 = "箭矢：" + d.箭矢;
            马匹文本 = "马匹：" + d.马匹;
        }
        玩家辎重文本[0].text = 队员文本;
        玩家辎重文本[1].text = 负重文本;
        玩家辎重文本[2].text = 士气文本;
        玩家辎重文本[3].text = 食物文本;
        玩家辎重文本[4].text = 箭矢文本;
        玩家辎重文本[5].text = 马匹文本;

    }

    void 遣返文本变化()
    {
        string 遣返按钮文本 = "";
        if (玩家选中队伍 != null)
        {
            if (玩家选中队伍.玩家主队)
            {
                遣返按钮文本 = "无法遣返队伍";
            }
            else
            {
                遣返按钮文本 = "返还军功" + 玩家选中队伍.招募所需军功;
            }
        }
        else
        {
            遣返按钮文本 = "无法遣返队伍";
        }
        遣返军功文本.text = 遣返按钮文本;
    }

    /// <summary>
    /// A non-main team can only be selected by a camp click, which also sets 选择的队伍文本. The final
    /// call passes the slot that is now null, so the supply labels are cleared.
    /// </summary>
    public void 点击遣返按钮()
    {
        if (玩家选中队伍 != null)
        {
            if (!玩家选中队伍.玩家主队)
            {
                单例模式<玩家>.单例.军功 += 玩家选中队伍.招募所需军功;
                选择的队伍文本.text = "";
                单例模式<玩家>.单例.玩家队伍[选中队伍下标] = null;
                玩家选中队伍 = null;
                遣返文本变化();
                更新军功和队伍文本();
                初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[选中队伍下标]);
            }
        }
    }

    void 进队营地(bool 营地)
    {
        // Clearing listeners first stops handlers from piling up. The re-added handler passes the
        // opposite flag, so each press flips the view.
        切换队伍场景按钮.onClick.RemoveAllListeners();
        营地和队伍页面[0].SetActive(营地);
        营地和队伍页面[1].SetActive(!营地);
        string 切换文本;
        if (营地)
        {
            切换文本 = "调兵遣将";
            初始化营地(营地和队伍页面[0].transform);
            上交物资按钮.SetActive(false);
        }
        else
        {
            切换文本 = "回到营地";
            初始化队伍(营地和队伍页面[1].transform);
            上交物资按钮.SetActive(true);
        }
        初始化招募列表(营地);
        切换队伍场景按钮.transform.Find("Text").GetComponent<Text>().text = 切换文本;
        切换队伍场景按钮.onClick.AddListener(delegate ()
        {
            进队营地(!营地);
        });
    }

    public void 点击上交物资()
    {
        // Integer division keeps whole hundreds only, and the remainder is lost because the stocks
        // are then zeroed. For example, 250 food gives 20 merit, 250 arrows give 200, and 3 horses
        // give 90. These rates match the purchase prices in 创建招募选项.
        int 交食物 = 单例模式<玩家>.单例.玩家队伍[0].食物 / 100 * 10;
        int 交箭矢 = 单例模式<玩家>.单例.玩家队伍[0].箭矢 / 100 * 100;
        int 交马匹 = 单例模式<玩家>.单例.玩家队伍[0].马匹 * 30;
        单例模式<玩家>.单例.玩家队伍[0].食物 = 0;
        单例模式<玩家>.单例.玩家队伍[0].箭矢 = 0;
        单例模式<玩家>.单例.玩家队伍[0].马匹 = 0;
        单例模式<玩家>.单例.军功 += (交食物 + 交箭矢 + 交马匹);
        初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[0]);
        更新军功和队伍文本();
    }

    void 初始化营地(Transform t)
    {
        遣返按钮.gameObject.SetActive(true);
        遣返文本变化();
        // The count is read before the loop because Destroy only takes effect at the end of the
        // frame.
        int tmpChildCount = t.childCount;
        for (int i = 0; i < tmpChildCount; i++)
        {
            Destroy(t.GetChild(i).gameObject);
        }
        int 队伍数 = 单例模式<玩家>.单例.当前官职.指挥队伍;
        for (int i = 0; i < 队伍数; i++)
        {
            // A for loop shares one variable across iterations, so each click handler needs its
            // own copy of the index.
            int 下标 = i;
            队伍类 d = 单例模式<玩家>.单例.玩家队伍[i];
            GameObject 营地队伍 = Instantiate(营地队伍预制体, t);
            营地队伍.transform.Find("Text").GetComponent<Text>().text = "";
            营地队伍.AddComponent<Button>().onClick.AddListener(delegate ()
            {
                选中队伍下标 = 下标;
                选择的队伍文本 = 营地队伍.transform.Find("Text").GetComponent<Text>();
                玩家选中队伍 = 单例模式<玩家>.单例.玩家队伍[下标];
                if (选中营地光圈 == null)
                {
                    选中营地光圈 = Instantiate(选中营地队伍预制体, 营地队伍.transform);
                }
                选中营地光圈.transform.SetParent(营地队伍.transform);
                选中营地光圈.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                // Moving the highlight to first sibling draws it behind the slot's text.
                选中营地光圈.transform.SetAsFirstSibling();
                初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[下标]);
                遣返文本变化();
            });
            if (d != null)
            {
                // Slot 0, the main team, is shown in yellow.
                string 颜色 = i == 0 ? "#f1ff4f" : "#ffffff";
                营地队伍.transform.Find("Text").GetComponent<Text>().text = "<color=" + 颜色 + ">(" + d.队伍人数 + ")\n" + d.队长官职 + "</color>";
                if (i == 单例模式<玩家>.单例.调遣队伍编号)
                {
                    
                    if (选中营地光圈 == null)
                    {
                        选中营地光圈 = Instantiate(选中营地队伍预制体, 营地队伍.transform);
                    }
                    选中营地光圈.transform.SetParent(营地队伍.transform);
                    选中营地光圈.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    选中营地光圈.transform.SetAsFirstSibling();
                }
            }
        }
        // Covers the case where the dispatched slot is empty, so no highlight was placed in the
        // loop.
        if (选中营地光圈 == null)
        {
            选中营地光圈 = Instantiate(选中营地队伍预制体, t.GetChild(单例模式<玩家>.单例.调遣队伍编号));
        }
        选中营地光圈.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        遣返按钮.gameObject.SetActive(true);
    }

    void 初始化队伍(Transform t)
    {
        初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[0]);
        遣返按钮.gameObject.SetActive(false);
        队伍类 d = 单例模式<玩家>.单例.玩家队伍[0];
        int tmpChildCount = t.childCount;
        for (int i = 0; i < tmpChildCount; i++)
        {
            Destroy(t.GetChild(i).gameObject);
        }
        // Makes one label per soldier slot. Clicking a filled non-leader slot dismisses that
        // soldier for a refund of 招募所需军功, while the leader and empty slots ignore clicks.
        for (int i = 0; i < d.队伍人数上限; i++)
        {
            int 下标 = i;
            小兵类 s = d.小兵列表[i];
            GameObject 营地队伍 = Instantiate(队伍单位预制体, t);
            string name;
            if (s != null)
            {
                string 颜色 = s.队长 ? "#f1ff4f" : "#ffffff";
                name = "<color=" + 颜色 + ">" + s.小兵名称 + "</color>";
            }
            else
            {
                name = "";
            }
            营地队伍.GetComponent<Text>().text = name;
            营地队伍.AddComponent<Button>().onClick.AddListener(delegate ()
            {
                if (单例模式<玩家>.单例.玩家队伍[0].小兵列表[下标] != null)
                {
                    if (!单例模式<玩家>.单例.玩家队伍[0].小兵列表[下标].队长)
                    {
                        单例模式<玩家>.单例.军功 += 单例模式<玩家>.单例.玩家队伍[0].小兵列表[下标].招募所需军功;
                        单例模式<玩家>.单例.玩家队伍[0].小兵列表[下标] = null;
                        营地队伍.GetComponent<Text>().text = "";
                        更新军功和队伍文本();
                        初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[0]);
                    }
                }
            });
        }
    }

    void 初始化招募列表(bool 营地)
    {
        int 容器内子物体数 = 招募容器.childCount;
        for (int i = 0; i < 容器内子物体数; i++)
        {
            Destroy(招募容器.GetChild(i).gameObject);
        }
        // Only the team view gets the three supply options, and they are placed before the unit
        // entries.
        if (!营地)
        {
            创建招募选项(0, "食物");
            创建招募选项(1, "箭矢");
            创建招募选项(2, "马匹");
        }
        // The camp view lists unlocked teams priced from 汉朝队伍价格表. The team view lists unlocked
        // unit types priced by their node's "军功" attribute.
        List<string> 队伍列表 = 营地 ? 单例模式<玩家>.单例.已解锁队伍 : 单例模式<玩家>.单例.已解锁兵种;
        int 子物体个数 = 队伍列表.Count;

        for (int i = 0; i < 子物体个数; i++)
        {
            string text = 队伍列表[i];
            GameObject 招募单位 = Instantiate(招募单位预制体, 招募容器);
            招募单位.transform.Find("Text").GetComponent<Text>().text = text;
            招募单位.transform.Find("Button/Text").GetComponent<Text>().text = 营地 ? 单例模式<数据>.单例.汉朝队伍价格表[text] + "军功" : int.Parse(单例模式<数据>.单例.小兵词典[text].Attributes["军功"].Value) + "军功";
            招募单位.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                if (营地)
                {
                    // A team is hired only when there is spare command capacity, enough merit and
                    // a free slot. A failed check leaves merit unchanged.
                    if (单例模式<玩家>.单例.指挥队伍数 < 单例模式<玩家>.单例.当前官职.指挥队伍)
                    {
                        if (单例模式<玩家>.单例.军功 >= 单例模式<数据>.单例.汉朝队伍价格表[text])
                        {
                            // 在营地寻找空位
                            int 空位 = 单例模式<玩家>.单例.营地空位置;
                            if (空位 != -1)
                            {
                                单例模式<玩家>.单例.军功 -= 单例模式<数据>.单例.汉朝队伍价格表[text];
                                队伍类 d = new 队伍类(单例模式<数据>.单例.队伍词典[text]);
                                单例模式<玩家>.单例.玩家队伍[空位] = d;
                                // The slot index equals the child index, because 初始化营地 creates one
                                // child per slot in order.
                                营地和队伍页面[0].transform.GetChild(空位).Find("Text").GetComponent<Text>().text = "<color=#ffffff>(" + d.队伍人数 + ")\n" + d.队长官职 + "</color>";
                                更新军功和队伍文本();
                                // If the player had selected this empty slot, the selection is
                                // pointed at the new team so dismissing and the labels work at
                                // once.
                                if (选中队伍下标 == 空位)
                                {
                                    选择的队伍文本 = 营地和队伍页面[0].transform.GetChild(空位).Find("Text").GetComponent<Text>();
                                    玩家选中队伍 = 单例模式<玩家>.单例.玩家队伍[选中队伍下标];
                                    遣返文本变化();
                                    初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[选中队伍下标]);
                                }
                            }
                            else
                            {
                                print("队伍满了!");
                            }

                        }
                    }
                }
                else
                {
                    if (单例模式<玩家>.单例.军功 >= int.Parse(单例模式<数据>.单例.小兵词典[text].Attributes["军功"].Value))
                    {
                        // 在队伍寻找空位
                        int 空位 = 单例模式<玩家>.单例.队伍空位置;
                        if (空位 != -1)
                        {
                            单例模式<玩家>.单例.军功 -= int.Parse(单例模式<数据>.单例.小兵词典[text].Attributes["军功"].Value);
                            小兵类 s = new 小兵类(单例模式<数据>.单例.小兵词典[text]);
                            单例模式<玩家>.单例.玩家队伍[0].小兵列表[空位] = s;
                            营地和队伍页面[1].transform.GetChild(空位).GetComponent<Text>().text = s.小兵名称;
                            更新军功和队伍文本();
                            初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[0]);
                        }
                        else
                        {
                            print("队伍满了!");
                        }

                    }
                }
            });
        }
    }

    void 创建招募选项(int v ,string str)
    {
        GameObject 招募单位 = Instantiate(招募单位预制体, 招募容器);
        招募单位.transform.Find("Text").GetComponent<Text>().text = str;
        // The label prices must match the amounts deducted below: 10 for food, 100 for arrows and
        // 30 for a horse.
        招募单位.transform.Find("Button/Text").GetComponent<Text>().text = v == 0 ? "10军功" : v == 1 ? "100军功" : "30军功";
        招募单位.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (v == 0)
            {
                // Food and arrows are sold in lots of 100 and need 100 free load. Horses are sold
                // one at a time up to 马匹上限, with no load check.
                if (单例模式<玩家>.单例.玩家队伍[0].负重上限 - 单例模式<玩家>.单例.玩家队伍[0].负重 >= 100 && 单例模式<玩家>.单例.军功 >= 10)
                {
                    单例模式<玩家>.单例.军功 -= 10;
                    单例模式<玩家>.单例.玩家队伍[0].食物 += 100;
                }
            }
            else if (v == 1)
            {
                if (单例模式<玩家>.单例.玩家队伍[0].负重上限 - 单例模式<玩家>.单例.玩家队伍[0].负重 >= 100 && 单例模式<玩家>.单例.军功 >= 100)
                {
                    单例模式<玩家>.单例.军功 -= 100;
                    单例模式<玩家>.单例.玩家队伍[0].箭矢 += 100;
                }
            }
            else
            {
                if (单例模式<玩家>.单例.军功 >= 30 && 单例模式<玩家>.单例.玩家队伍[0].马匹 < 单例模式<玩家>.单例.玩家队伍[0].马匹上限)
                {
                    单例模式<玩家>.单例.军功 -= 30;
                    单例模式<玩家>.单例.玩家队伍[0].马匹 += 1;
                }
            }
            // Labels refresh even when a purchase check failed and nothing changed.
            初始化玩家辎重文本(单例模式<玩家>.单例.玩家队伍[0]);
            更新军功和队伍文本();
        });
    }
    // 开始战斗
    public void 开战()
    {
        单例模式<玩家>.单例.所在场景 = 3;
        int 地图大小 = 单例模式<玩家>.单例.当前任务.地图大小;
        // Every soldier in the main team is marked healthy before the battle map is built.
        for (int i = 0; i < 单例模式<玩家>.单例.玩家队伍[0].队伍人数上限; i++)
        {
            if (单例模式<玩家>.单例.玩家队伍[0].小兵列表[i] != null)
                单例模式<玩家>.单例.玩家队伍[0].小兵列表[i].健康 = true;
        }
        大地图面板.SetActive(true);
        大地图面板.GetComponent<战场地图>().初始化地图战场(地图大小);
        单例模式<数据>.单例.游戏首页脚本.回主页面按钮.SetActive(false);

    }

}
