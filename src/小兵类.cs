/*
 * Builds a soldier from an XML node: the first four attributes give type, name, power and merit
 * cost, the ranged values stay 0 unless those attributes are present, and 有马 and 健康 start true.
 */
using System.Xml;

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
