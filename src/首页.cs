/*
 * Loads the game's XML data into the shared 数据 singleton and drives the title screen. On Start it
 * first registers the scene scripts in the singleton, then labels the start button by whether a
 * save file exists, then reads the plot, soldier, team and rank XML resources into lookup
 * dictionaries and per-faction team price tables. The save check is cached in 有存档可读, which 开始游戏
 * reads later to pick the scene index. The remaining public methods serve UI buttons: listing the
 * loaded data as text and quitting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Xml;
using System.Linq;

public class 首页 : MonoBehaviour {
  [SerializeField] private Button 开始游戏按钮;
  [SerializeField] private 游戏首页 游戏首页脚本;  //  获取脚本
  [SerializeField] private 领取任务 领取任务脚本;  //  获取脚本
  [SerializeField] private 文字剧情 文字剧情脚本;
  [SerializeField] private 队伍准备 队伍准备脚本;
  [SerializeField] private 战场地图 战场地图脚本;
  [SerializeField] private 双方战场 双方战场脚本;
  [SerializeField] private Text 数据库文本;
  private bool 有存档可读;

  private void Start() {
    单例模式<数据>.单例.首页脚本 = this;
    单例模式<数据>.单例.游戏首页脚本 = 游戏首页脚本;
    单例模式<数据>.单例.领取任务脚本 = 领取任务脚本;
    单例模式<数据>.单例.文字剧情脚本 = 文字剧情脚本;
    单例模式<数据>.单例.队伍准备脚本 = 队伍准备脚本;
    单例模式<数据>.单例.战场地图脚本 = 战场地图脚本;
    单例模式<数据>.单例.双方战场脚本 = 双方战场脚本;

    更新开始游戏按钮();
    初始化游戏数据();

    // Runs on every Start, so any speed value stored earlier is reset to 1.
    PlayerPrefs.SetInt("倍速", 1);// 初始化倍速
  }

  // 初始化xml数据
  private void 初始化游戏数据() {
    // 初始化剧情数据
    单例模式<数据>.单例.剧情数据 = 读取xml("XML/剧情");

    // 初始化兵种数据
    单例模式<数据>.单例.小兵数据 = 读取xml("XML/兵种");

    // 初始化队伍数据
    单例模式<数据>.单例.队伍数据 = 读取xml("XML/队伍");

    // 初始化官职数据
    var tempMilitaryRankList = 读取xml("XML/官职");
    单例模式<数据>.单例.官职列表 = new Dictionary<string, 官职类>();

    单例模式<数据>.单例.小兵词典 = new Dictionary<string, XmlNode>();
    单例模式<数据>.单例.队伍词典 = new Dictionary<string, XmlNode>();
    // 初始化各势力队伍的价格权重表
    单例模式<数据>.单例.汉朝队伍价格表 = new Dictionary<string, int>();
    单例模式<数据>.单例.匈奴队伍价格表 = new Dictionary<string, int>();
    单例模式<数据>.单例.劫匪队伍价格表 = new Dictionary<string, int>();
    单例模式<数据>.单例.山贼队伍价格表 = new Dictionary<string, int>();
    单例模式<数据>.单例.强盗队伍价格表 = new Dictionary<string, int>();
    // 官职数据字典制作
    var count = tempMilitaryRankList.Count;
    for (int i = 0; i < count; i++) {
      // Keyed by each rank node's inner text; Dictionary.Add throws if two rank nodes share the
      // same text.
      单例模式<数据>.单例.官职列表.Add(tempMilitaryRankList[i].InnerText, new 官职类(tempMilitaryRankList[i]));
    }
    // 小兵数据检索字典制作
    count = 单例模式<数据>.单例.小兵数据.Count;
    // Must run before the team loop below, because each 队伍类 built there looks its soldiers up in
    // 小兵词典 by name.
    for (int i = 0; i < count; i++) {
      var inCount = 单例模式<数据>.单例.小兵数据[i].ChildNodes.Count;
      for (int j = 0; j < inCount; j++) {
        // Keyed by the soldier node's second attribute; when a name repeats, the first node found
        // is kept and later ones are skipped.
        if (!单例模式<数据>.单例.小兵词典.ContainsKey(单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes[1].Value)) {
          单例模式<数据>.单例.小兵词典.Add(单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes[1].Value, 单例模式<数据>.单例.小兵数据[i].ChildNodes[j]);
        }
      }
    }
    // 队伍数据检索字典制作
    count = 单例模式<数据>.单例.队伍数据.Count;
    for (int i = 0; i < count; i++) {
      var inCount = 单例模式<数据>.单例.队伍数据[i].ChildNodes.Count;
      for (int j = 0; j < inCount; j++) {
        if (!单例模式<数据>.单例.队伍词典.ContainsKey(单例模式<数据>.单例.队伍数据[i].ChildNodes[j].Attributes[0].Value)) {
          单例模式<数据>.单例.队伍词典.Add(单例模式<数据>.单例.队伍数据[i].ChildNodes[j].Attributes[0].Value, 单例模式<数据>.单例.队伍数据[i].ChildNodes[j]);
        }
        // i is the faction node's position in the team XML, so file order decides which price
        // table a team joins; a faction at index 5 or later still fills 队伍词典 but gets no price
        // table. Unlike 队伍词典, these Adds have no duplicate check and throw on a repeated team name
        // within one faction.
        switch (i) {
          case 0:
            // The price is the team's 敌人招募所需军功, the sum of each soldier's cost times 0.5 rounded
            // down; soldiers costing 10 and 15 give 5 + 7 = 12.
            单例模式<数据>.单例.汉朝队伍价格表.Add(单例模式<数据>.单例.队伍数据[i].ChildNodes[j].Attributes[0].Value, new 队伍类(单例模式<数据>.单例.队伍数据[i].ChildNodes[j]).敌人招募所需军功);
            break;
          case 1:
            单例模式<数据>.单例.匈奴队伍价格表.Add(单例模式<数据>.单例.队伍数据[i].ChildNodes[j].Attributes[0].Value, new 队伍类(单例模式<数据>.单例.队伍数据[i].ChildNodes[j]).敌人招募所需军功);
            break;
          case 2:
            单例模式<数据>.单例.劫匪队伍价格表.Add(单例模式<数据>.单例.队伍数据[i].ChildNodes[j].Attributes[0].Value, new 队伍类(单例模式<数据>.单例.队伍数据[i].ChildNodes[j]).敌人招募所需军功);
            break;
          case 3:
            单例模式<数据>.单例.山贼队伍价格表.Add(单例模式<数据>.单例.队伍数据[i].ChildNodes[j].Attributes[0].Value, new 队伍类(单例模式<数据>.单例.队伍数据[i].ChildNodes[j]).敌人招募所需军功);
            break;
          case 4:
            单例模式<数据>.单例.强盗队伍价格表.Add(单例模式<数据>.单例.队伍数据[i].ChildNodes[j].Attributes[0].Value, new 队伍类(单例模式<数据>.单例.队伍数据[i].ChildNodes[j]).敌人招募所需军功);
            break;
          default:
            break;
        }
      }
    }
    // 权重按照降序排序
    单例模式<数据>.单例.汉朝队伍价格表 = 单例模式<数据>.单例.汉朝队伍价格表.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, p => p.Value);
    单例模式<数据>.单例.匈奴队伍价格表 = 单例模式<数据>.单例.匈奴队伍价格表.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, p => p.Value);
    单例模式<数据>.单例.劫匪队伍价格表 = 单例模式<数据>.单例.劫匪队伍价格表.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, p => p.Value);
    单例模式<数据>.单例.山贼队伍价格表 = 单例模式<数据>.单例.山贼队伍价格表.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, p => p.Value);
    单例模式<数据>.单例.强盗队伍价格表 = 单例模式<数据>.单例.强盗队伍价格表.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, p => p.Value);

  }

  //  更新开始游戏按钮
  public void 更新开始游戏按钮() {
    // Only refreshed when this method is called, so it must be called again after a save is
    // written or deleted for the label and 开始游戏 to match.
    有存档可读 = File.Exists(存档.path);
    开始游戏按钮.transform.Find("Text").GetComponent<Text>().text = 有存档可读 ? "继续游戏": "开始游戏";
  }
  /*--------------开始游戏--------------*/
  public void 开始游戏() {
    // Scene index 1 continues from a save and 0 starts fresh.
    var sceneIndex = 有存档可读 ? 1 : 0;
    游戏首页脚本.进入游戏场景(sceneIndex);
  }

  //  读入xml数据
  private XmlNodeList 读取xml(string path){
    // Resources.Load returns null for a missing path, which makes the next read of textAsset.text
    // throw.
    TextAsset textAsset = Resources.Load(path) as TextAsset;
    XmlDocument xmlDoc = new XmlDocument();
    xmlDoc.LoadXml(textAsset.text);
    XmlNode xml = xmlDoc.SelectSingleNode("数据");
    // Each returned child is one faction group under the root 数据 element.
    return xml.ChildNodes;
  }

  /*--------------显示数据库数据--------------*/
  public void 显示数据库数据(int v) {
    // v of 0 lists soldiers; any other value lists teams.
    if (v == 0) {
      string s = "";
      // 每个势力
      var count = 单例模式<数据>.单例.小兵数据.Count;
      int inCount;
      for (int i = 0; i < count; i++) {
        s += string.Format("{0}势力小兵\n", 单例模式<数据>.单例.小兵数据[i].Name);
        // 每个兵
        inCount = 单例模式<数据>.单例.小兵数据[i].ChildNodes.Count;
        for (int j = 0; j < inCount; j++) {
          s += string.Format("{0}：战斗力{1}招募需要军功{2}{3}{4}\n",
          单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes["名称"].Value,
          单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes["战力"].Value,
          单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes["军功"].Value,
          单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes["远程战力"] != null ? "远程攻击力" + 单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes["远程战力"].Value : "",
          单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes["射击间隔"] != null ? "射击间隔" + 单例模式<数据>.单例.小兵数据[i].ChildNodes[j].Attributes["射击间隔"].Value : ""
          );
        }
      }
      数据库文本.text = s;
    } else {
      string s = "";
      // 每个势力
      var count = 单例模式<数据>.单例.队伍数据.Count;
      int inCount;
      int inCount2;
      for (int i = 0; i < count; i++) {
        s += string.Format("{0}势力\n", 单例模式<数据>.单例.队伍数据[i].Name);
        // 每个队伍
        inCount = 单例模式<数据>.单例.队伍数据[i].ChildNodes.Count;
        for (int j = 0; j < inCount; j++) {
          s += 单例模式<数据>.单例.队伍数据[i].ChildNodes[j].Attributes["名称"].Value + "：";
          inCount2 = 单例模式<数据>.单例.队伍数据[i].ChildNodes[j].ChildNodes.Count;
          for (int k = 0; k < inCount2; k++) {
            // Member texts are joined with no separator, so several "soldier,count" entries run
            // together on one line.
            s += 单例模式<数据>.单例.队伍数据[i].ChildNodes[j].ChildNodes[k].InnerText;
          }
          s += "\n";
        }
      }
      数据库文本.text = s;
    }

  }

  public void 退出游戏() {
    Application.Quit();
  }
}
