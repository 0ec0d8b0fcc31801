/*
 * Builds one official rank from an XML node: the node's text is the rank name and its attributes
 * are read by position.
 */
using UnityEngine;
using System.Xml;
using System;

[Serializable]
public class 官职类
{
    public string 官职名称;
    public int 等级;
    public int 军功要求;
    public string 任务难度;
    public string 下属队伍;
    public string 下属兵种;
    public int 指挥队伍;

    public 官职类(XmlNode xml)
    {
        官职名称 = xml.InnerText;
        // Attributes must appear in this order: level, merit requirement, difficulty range, team
        // list, unit list, team count. int.Parse throws if a numeric attribute is not an integer.
        等级 = int.Parse(xml.Attributes[0].Value);
        军功要求 = int.Parse(xml.Attributes[1].Value);
        任务难度 = xml.Attributes[2].Value;
        下属队伍 = xml.Attributes[3].Value;
        下属兵种 = xml.Attributes[4].Value;
        指挥队伍 = int.Parse(xml.Attributes[5].Value);
    }
}
