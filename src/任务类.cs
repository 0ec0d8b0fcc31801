/*
 * Builds one mission. With j left at -1 it takes type v and difficulty n, rolls enemy strength and
 * reward inside the n-th range strings, sizes the map from the n-th entry and fills 敌人队伍 from the
 * price table for v; otherwise it reads story entry j from 单例模式<数据>.单例.剧情数据, takes difficulty and
 * reward range from its attributes and lists the teams its second child names. Every enemy team
 * gets 阵营 1.
 */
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
    // Index 0 of both range arrays is empty, so a random mission needs n from 1 to 10; n of 0
    // makes int.Parse throw.
    任务奖励范围 = new string[] { "", "500-1000", "1000-3000", "3000-6000", "6000-15000", "15000-30000", "30000-70000", "70000-150000", "150000-300000", "300000-500000", "500000-1000000" };
    任务敌人强度范围 = new string[] { "", "100-300", "300-1000", "1000-3000", "3000-8000", "8000-20000", "20000-70000", "70000-200000", "200000-500000", "500000-1000000", "1000000-3000000" };
    任务地图大小 = new int[] { 3, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
    if (j == -1) {
      任务类型 = 0;
      任务名称 = 任务类型名称[v];
      任务内容 = 任务类型内容[v];
      任务难度 = n;
      // Random.Range on ints excludes the maximum, hence the +1: n of 2 reads 300-1000 and rolls
      // 300 to 1000 inclusive.
      敌人强度 = Random.Range(int.Parse(任务敌人强度范围[n].Split('-')[0]), int.Parse(任务敌人强度范围[n].Split('-')[1]) + 1);
      任务奖励 = Random.Range(int.Parse(任务奖励范围[n].Split('-')[0]), int.Parse(任务奖励范围[n].Split('-')[1]) + 1);
      地图大小 = 任务地图大小[n];
      生成敌人队伍(v);
    }
    // 剧情任务数据
    else {
      任务类型 = 1;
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
      // A team priced at 0 would throw a divide-by-zero error.
      n = power / item.Value;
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
