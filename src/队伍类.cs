using System.Collections.Generic;
using UnityEngine;
using System.Xml;

// 任务数据类
[System.Serializable]
public class 任务类 {
  
  public string 任务名称;   // 任务名称
  public int 任务类型;      // 任务类型
  public string 任务内容;   // 任务内容
  public int 任务难度;      // 任务难度
  public int 敌人强度;      // 任务生成敌人的力量
  public int 任务奖励;      // 任务结算时的奖励
  public int 地图大小;      // 战场地图大小
  public List<队伍类> 敌人队伍;      // 生成的敌人队伍

  private string[] 任务类型名称;    //  任务名称  
  private string[] 任务类型内容;    //  任务内容  

  private string[] 任务奖励范围;    //  可选任务奖励范围
  private string[] 任务敌人强度范围;    //  可选任务强度范围
  private int[] 任务地图大小;      //  地图大小

  //  随机的任务数据构造函数
  public 任务类(int v, int n, int j = -1) {
    敌人队伍 = new List<队伍类>();
    任务类型名称 = new string[] { "匈奴遭遇战", "剿灭劫匪", "剿灭山贼", "剿灭强盗", "清除乱军" };
    任务类型内容 = new string[] { "调兵去迎战一支匈奴部队", "剿灭劫匪", "剿灭山贼", "剿灭强盗", "剿灭汉朝叛军" };
    任务奖励范围 = new string[] { "", "500-1000", "1000-3000", "3000-6000", "6000-15000", "15000-30000", "30000-70000", "70000-150000", "150000-300000", "300000-500000", "500000-1000000" };
    任务敌人强度范围 = new string[] { "", "100-300", "300-1000", "1000-3000", "3000-8000", "8000-20000", "20000-70000", "70000-200000", "200000-500000", "500000-1000000", "1000000-3000000" };
    任务地图大小 = new int[] { 3, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
    if (j == -1) {
      任务类型 = 0;
      任务名称 = 任务类型名称[v];
      任务内容 = 任务类型内容[v];
      任务难度 = n;
      // Random.Range with ints excludes its upper bound, so the +1 makes the upper bound possible.
      // For example, difficulty 1 gives an enemy strength from 100 to 300 inclusive.
      敌人强度 = Random.Range(int.Parse(任务敌人强度范围[n].Split('-')[0]), int.Parse(任务敌人强度范围[n].Split('-')[1]) + 1);
      任务奖励 = Random.Range(int.Parse(任务奖励范围[n].Split('-')[0]), int.Parse(任务奖励范围[n].Split('-')[1]) + 1);
      // Map size follows difficulty by index, so difficulty 1 gives a 5x5 field and difficulty 10
      // gives 14.
      地图大小 = 任务地图大小[n];
      生成敌人队伍(v);
    }
    // 剧情任务数据
    else if (j != -1) {
      任务类型 = 1;
      // In a story node, attribute 0 is the name and attribute 1 the difficulty. Child 0 holds the
      // text and child 1 the list of enemy team keys.
      XmlNode xml = 单例模式<数据>.单例.剧情数据[j];
      任务名称 = string.Format("{0}【剧情】", xml.Attributes[0].Value);
      任务内容 = xml.ChildNodes[0].InnerText;
      任务难度 = int.Parse(xml.Attributes[1].Value);
      敌人强度 = Random.Range(int.Parse(任务敌人强度范围[任务难度].Split('-')[0]), int.Parse(任务敌人强度范围[任务难度].Split('-')[1]) + 1);
      任务奖励 = Random.Range(int.Parse(单例模式<数据>.单例.剧情数据[j].Attributes["任务奖励"].Value.Split('-')[0]), int.Parse(单例模式<数据>.单例.剧情数据[j].Attributes["任务奖励"].Value.Split('-')[1]) + 1);
      地图大小 = 任务地图大小[任务难度];

      生成敌人队伍(xml.ChildNodes[1]);
    }

  }

  //  获取割草任务的敌人队伍列表
  private void 生成敌人队伍(int v) {
    int power = 敌人强度;
    int n;
    Dictionary<string, int> dictionary;
    switch (v) {
      case 0:
        dictionary = 单例模式<数据>.单例.匈奴队伍价格表;
        break;
      case 1:
        dictionary = 单例模式<数据>.单例.劫匪队伍价格表;
        break;
      case 2:
        dictionary = 单例模式<数据>.单例.山贼队伍价格表;
        break;
      case 3:
        dictionary = 单例模式<数据>.单例.强盗队伍价格表;
        break;
      case 4:
        dictionary = 单例模式<数据>.单例.汉朝队伍价格表;
        break;
      default:
        dictionary = 单例模式<数据>.单例.匈奴队伍价格表;
        break;
    }
    foreach (KeyValuePair<string, int> item in dictionary) {
      // Both values are ints, so this already truncates. A team priced at 0 would throw a
      // divide-by-zero error.
      n = Mathf.FloorToInt(power / item.Value);
      for (int i = 0; i < n; i++) {
        var team = new 队伍类(单例模式<数据>.单例.队伍词典[item.Key]);
        team.阵营 = 1;
        敌人队伍.Add(team);
        power -= item.Value;
      }
    }
  }

  //  获取剧情任务的敌人队伍列表
  private void 生成敌人队伍(XmlNode xml) {
    var count = xml.ChildNodes.Count;
    for (int i = 0; i < count; i++) {
      敌人队伍.Add(new 队伍类(单例模式<数据>.单例.队伍词典[xml.ChildNodes[i].InnerText]));
      敌人队伍[i].阵营 = 1;
    }
  }
}

// 队伍数据类
[System.Serializable]
public class 队伍类{
  public int 阵营;            // 区分敌我的标记 0我方1敌方
  public 小兵类[] 小兵列表;   // 队伍内的小兵

  public int 食物;
  public int 箭矢;
  public int 马匹;
  private int _士气;
  public int 士气 {
    // The stored value is left raw, but reads always come back clamped to 0..100.
    get{return Mathf.Clamp(_士气, 0, 100);}
    set{_士气 = value;}
  }
  public int 士气上限;
  public int 马匹上限 {
    get {return 队伍人数 * 2;}
  }
  public 小兵类 队长;   //  队伍的首领
  public string 队长官职{
    get {return 队长.小兵名称;}
  }
  public int 招募所需军功;
  public int 敌人招募所需军功;

  public int 队伍人数 {
    get {
      int n = 0;
      // This counts the filled slots of the fixed 50-slot array. The size must stay in step with
      // the array created in the constructor.
      for (int i = 0; i < 50; i++) {
        if (小兵列表[i] != null) n += 1;
      }
      return n;
    }
  }
  public int 队伍人数上限 {
    get {return 50;}
  }
  public int 负重 {
    get {
      return 食物 + 箭矢;
    }
  }
  public int 负重上限 {
    get {
      // For example, 10 soldiers with 4 horses give 10*50 + 4*100 = 900.
      return 队伍人数 * 50 + 马匹 * 100;
    }
  }
  public string 队伍类型 {
    get {
      // A team counts as cavalry only when horses exceed half the headcount, so 10 soldiers need 6
      // horses.
      if (马匹 > Mathf.FloorToInt(队伍人数/2)) {
        return "骑";
      } else {
        return "步兵";
      }
    }
  }
  public int 移动范围 {
    get {
      if (马匹 > Mathf.FloorToInt(队伍人数/2)) {
        // Cavalry gets range 3 only when the load is under 10% of the limit. With a limit of 900,
        // the load must be below 90.
        if (负重 < Mathf.FloorToInt(负重上限*0.1f)) return 3; else return 2;
      } else {
        return 1;
      }
    }
  }
  public int x;
  public int y;
  public bool 玩家主队;
  //  由xml数据生成队伍
  public 队伍类(XmlNode xml) {
    小兵列表 = new 小兵类[50];
    初始化队伍士兵(xml);
    食物 = int.Parse(xml.Attributes[2].Value);
    箭矢 = int.Parse(xml.Attributes[3].Value);
    马匹 = int.Parse(xml.Attributes[4].Value);
    士气 = 100;
    士气上限 = 100;
    更新招募所需军功();
    玩家主队 = false;
  }

  private void 初始化队伍士兵(XmlNode xml) {
    int count = xml.ChildNodes.Count;
    int teamCount;
    int j = 0;
    for (int i = 0; i < count; i++) {
      // Each child's text is "兵种名,数量", and the name is looked up in 小兵词典.
      teamCount = int.Parse(xml.ChildNodes[i].InnerText.Split(',')[1]);
      string soldier = xml.ChildNodes[i].InnerText.Split(',')[0];
      for (int k = 0; k < teamCount; k++) {
        // Slot 2 may already hold a captain placed early; the next soldier goes past it.
        if (小兵列表[j] != null) j++;
        小兵列表[j] = new 小兵类(单例模式<数据>.单例.小兵词典[soldier]);
        j++;
        // A child marked 队长 makes its soldier the captain and moves that soldier into slot 2. A
        // slot left empty by the move is filled by the next soldier.
        if (xml.ChildNodes[i].Attributes["队长"] != null) {
          队长 = 小兵列表[j-1];
          队长.队长 = true;
          小兵列表[j-1] = 小兵列表[2];
          小兵列表[2] = 队长;
          if (小兵列表[j-1] == null) j--;
        }
      }
    }
  }

  // 更新队伍当前征召价格
  private void 更新招募所需军功() {
    int total = 0;
    int total2 = 0;
    for (int i = 0; i < 50; i++) {
      if (小兵列表[i] != null) {
        // Each soldier's cost is floored on its own. A soldier costing 7 adds 2 to the player
        // price and 3 to the enemy price.
        total += Mathf.FloorToInt(小兵列表[i].招募所需军功 * 0.3f);
        total2 += Mathf.FloorToInt(小兵列表[i].招募所需军功 * 0.5f);
      }
    }
    招募所需军功 = total;
    敌人招募所需军功 = total2;
  }
}

// 小兵数据类
[System.Serializable]
public class 小兵类{
  public string 小兵类型;   // 小兵兵种名称
  public string 小兵名称;   // 小兵名称
  public int 小兵战力;      // 小兵战斗力数据
  public int 招募所需军功;   // 征召小兵所需军功

  public int 远程战力;      // 射箭的攻击力
  public int 射击间隔;      // 射击间隔
  public bool 有马;         // 是否有马
  public bool 健康;         // 是否健康
  public bool 队长;         // 是否是队长

  // xml自定义生成小兵类
  public 小兵类(XmlNode xml) {
    // The first four attributes are read by position: type, name, power, then merit cost.
    小兵类型 = xml.Attributes[0].Value;
    小兵名称 = xml.Attributes[1].Value;
    小兵战力 = int.Parse(xml.Attributes[2].Value);
    招募所需军功 = int.Parse(xml.Attributes[3].Value);
    远程战力 = 0;
    射击间隔 = 0;
    if (xml.Attributes["远程战力"] != null) {
      远程战力 = int.Parse(xml.Attributes[4].Value);
    }
    if (xml.Attributes["射击间隔"] != null) {
      射击间隔 = int.Parse(xml.Attributes[5].Value);
    }
    有马 = true;
    健康 = true;
  }
}
