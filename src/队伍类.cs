using UnityEngine;
using System.Xml;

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
      // This counts the filled slots of the fixed 50-slot array.
      for (int i = 0; i < 队伍人数上限; i++) {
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
      if (马匹 > 队伍人数/2) {
        return "骑";
      } else {
        return "步兵";
      }
    }
  }
  public int 移动范围 {
    get {
      if (马匹 > 队伍人数/2) {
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
    小兵列表 = new 小兵类[队伍人数上限];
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
    for (int i = 0; i < 队伍人数上限; i++) {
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
