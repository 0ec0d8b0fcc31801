/*
 * Builds a Unity scene in code and plays it for a text host. 搭建 creates an inactive prefab root
 * and a canvas of pages, adds the game scripts to their objects and fills their serialized fields
 * by reflection through 设置. 查找 turns a slash path from the canvas into an object, 点击 and 拖拽 feed
 * that object's Button or drag handlers and then run one frame, and 画面 lists what is visible as
 * paths that 查找 accepts. While a key panel in 遮挡 is active, the objects it lists and everything
 * under them are hidden and refused.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// 宿主：在代码里搭出 Unity 场景里的物体，推进帧，并把玩家的点击和拖拽交给游戏
public class 场景
{
    /// <summary>
    /// Seconds per frame; 等待 runs Mathf.RoundToInt(秒 / 帧长) frames, so wait 1 gives 50 frames and
    /// wait 0.01 gives RoundToInt(0.5), which is 0 frames.
    /// </summary>
    public const float 帧长 = 0.02f;
    public GameObject 画布;
    public GameObject 预制体;
    // 盖在上面的全屏面板和它盖住的物体：面板显示时，盖住的看不见也点不到
    Dictionary<GameObject, GameObject[]> 遮挡 = new Dictionary<GameObject, GameObject[]>();

    public static 场景 搭建()
    {
        场景 s = new 场景();
        s.画布 = new GameObject("Canvas");
        s.预制体 = new GameObject("预制体");
        // With the prefab root inactive, every template under it is inactive in the hierarchy, so
        // the frame loop never starts scripts on them; copies made by Instantiate take each
        // template's own active flag and so mostly come out active.
        s.预制体.SetActive(false);
        Transform c = s.画布.transform;
        Transform p = s.预制体.transform;

        // 预制体
        GameObject 营地队伍 = 物体("营地队伍", p);
        文本("Text", 营地队伍.transform);
        GameObject 队伍单位 = 文本("队伍单位", p).gameObject;
        GameObject 选中营地队伍 = 物体("选中营地队伍", p);
        GameObject 招募单位 = 物体("招募单位", p);
        文本("Text", 招募单位.transform);
        按钮("Button", 招募单位.transform, "", null);
        GameObject 地图格子 = 物体("地图格子", p);
        地图格子.AddComponent<Image>();
        GameObject 大地图队伍 = 文本("大地图队伍", p).gameObject;
        大地图队伍.AddComponent<CanvasGroup>();
        GameObject 选中地图格子 = 物体("选中地图格子", p);
        GameObject 小兵 = 文本("小兵", p).gameObject;
        Resources.Register("大地图预制体/攻击文字", 文本("攻击文字", p).gameObject);
        GameObject 任务 = 物体("任务", p);
        // The three parts of a mission entry start hidden; 领取任务 shows them only for a non-null
        // mission, so an empty slot prints nothing.
        文本("Text", 物体("任务名称", 任务.transform, false).transform);
        文本("Text", 物体("任务难度", 任务.transform, false).transform);
        按钮("开始游戏", 物体("领取任务", 任务.transform, false).transform, null, null);
        Resources.Register("领取任务预制体/任务", 任务);
        Resources.Register("选择官职", 按钮("选择官职", p, "", null).gameObject);

        // 首页
        GameObject 首页物体 = 物体("首页", c);
        首页 首页脚本 = 首页物体.AddComponent<首页>();
        // The pages other than 首页 start inactive; a script's Start runs in the first frame its
        // object is active in the hierarchy, not while the scene is built.
        GameObject 游戏首页物体 = 物体("游戏首页", c, false);
        游戏首页 游戏首页脚本 = 游戏首页物体.AddComponent<游戏首页>();
        GameObject 双方战场物体 = 物体("双方战场", c, false);
        双方战场 双方战场脚本 = 双方战场物体.AddComponent<双方战场>();
        GameObject 领取任务物体 = 物体("领取任务", 游戏首页物体.transform, false);
        领取任务 领取任务脚本 = 领取任务物体.AddComponent<领取任务>();
        GameObject 文字剧情物体 = 物体("文字剧情", 游戏首页物体.transform, false);
        文字剧情 文字剧情脚本 = 文字剧情物体.AddComponent<文字剧情>();
        GameObject 队伍准备物体 = 物体("队伍准备", 游戏首页物体.transform, false);
        队伍准备 队伍准备脚本 = 队伍准备物体.AddComponent<队伍准备>();

        // 设置 matches fields by exact name, private ones included, so each string here must equal a
        // field name in that script.
        设置(首页脚本, "开始游戏按钮", 按钮("开始游戏按钮", 首页物体.transform, "", 首页脚本.开始游戏));
        按钮("兵种按钮", 首页物体.transform, "兵种", () => 首页脚本.显示数据库数据(0));
        按钮("队伍按钮", 首页物体.transform, "队伍", () => 首页脚本.显示数据库数据(1));
        按钮("退出按钮", 首页物体.transform, "退出", 首页脚本.退出游戏);
        设置(首页脚本, "数据库文本", 文本("数据库文本", 首页物体.transform));
        设置(首页脚本, "游戏首页脚本", 游戏首页脚本);
        设置(首页脚本, "领取任务脚本", 领取任务脚本);
        设置(首页脚本, "文字剧情脚本", 文字剧情脚本);
        设置(首页脚本, "队伍准备脚本", 队伍准备脚本);
        设置(首页脚本, "双方战场脚本", 双方战场脚本);

        // 游戏首页
        游戏首页脚本.回主页面按钮 = 按钮("回主页面按钮", 游戏首页物体.transform, "回主页面", 游戏首页脚本.回主页面).gameObject;

        // 领取任务
        设置(领取任务脚本, "玩家属性文本", new Text[] { 文本("军功文本", 领取任务物体.transform), 文本("官职文本", 领取任务物体.transform), 文本("战役文本", 领取任务物体.transform) });
        设置(领取任务脚本, "任务容器", 物体("任务容器", 领取任务物体.transform).transform);

        // 文字剧情
        设置(文字剧情脚本, "剧情文本", 文本("剧情文本", 文字剧情物体.transform));
        按钮("继续按钮", 文字剧情物体.transform, "继续", () =>
        {
            文字剧情物体.SetActive(false);
            队伍准备脚本.初始化页面(0);
        });

        // 队伍准备
        Transform t = 队伍准备物体.transform;
        设置(队伍准备脚本, "军功和队伍文本", 文本("军功和队伍文本", t));
        设置(队伍准备脚本, "切换队伍场景按钮", 按钮("切换队伍场景按钮", t, "", null));
        设置(队伍准备脚本, "营地和队伍页面", new GameObject[] { 物体("营地", t), 物体("队伍", t) });
        设置(队伍准备脚本, "招募容器", 物体("招募容器", t).transform);
        // A null label means no Text child, so 遣返军功文本 below is the button's only text and 画面 shows
        // whatever the script writes there.
        Button 遣返按钮 = 按钮("遣返按钮", t, null, 队伍准备脚本.点击遣返按钮);
        设置(队伍准备脚本, "遣返按钮", 遣返按钮.gameObject);
        设置(队伍准备脚本, "遣返军功文本", 文本("遣返军功文本", 遣返按钮.transform));
        设置(队伍准备脚本, "上交物资按钮", 按钮("上交物资按钮", t, "上交物资", 队伍准备脚本.点击上交物资).gameObject);
        按钮("开战按钮", t, "开战", 队伍准备脚本.开战);
        GameObject 大地图面板 = 物体("大地图面板", t, false);
        战场地图 战场地图脚本 = 大地图面板.AddComponent<战场地图>();
        设置(首页脚本, "战场地图脚本", 战场地图脚本);
        设置(队伍准备脚本, "大地图面板", 大地图面板);
        设置(队伍准备脚本, "玩家辎重文本", 辎重文本(物体("辎重", t).transform));
        GameObject 任务结算面板 = 物体("任务结算面板", t, false);
        设置(队伍准备脚本, "任务结算面板", 任务结算面板);
        设置(队伍准备脚本, "营地队伍预制体", 营地队伍);
        设置(队伍准备脚本, "队伍单位预制体", 队伍单位);
        设置(队伍准备脚本, "选中营地队伍预制体", 选中营地队伍);
        设置(队伍准备脚本, "招募单位预制体", 招募单位);

        // 大地图面板
        Transform m = 大地图面板.transform;
        设置(战场地图脚本, "大地图容器", 物体("大地图容器", m).AddComponent<GridLayoutGroup>().transform);
        战场地图脚本.开始回合按钮 = 按钮("开始回合按钮", m, "开始回合", 战场地图脚本.开始回合);
        战场地图脚本.全军冲锋按钮 = 按钮("全军冲锋按钮", m, "全军冲锋", 战场地图脚本.全军冲锋);
        战场地图脚本.全军待命按钮 = 按钮("全军待命按钮", m, "全军待命", 战场地图脚本.全军待命);
        战场地图脚本.全军撤退按钮 = 按钮("全军撤退按钮", m, "全军撤退", () => 战场地图脚本.任务结算(2));
        设置(战场地图脚本, "地图格子预制体", 地图格子);
        设置(战场地图脚本, "地图队伍预制体", 大地图队伍);
        设置(战场地图脚本, "选中地图格子预制体", 选中地图格子);
        设置(战场地图脚本, "任务结算页面", 任务结算面板);

        // 任务结算面板
        Transform 结算面板 = 物体("结算面板", 任务结算面板.transform).transform;
        文本("结算结果", 结算面板);
        文本("结算内容", 结算面板);
        按钮("确定按钮", 结算面板, "确定", 战场地图脚本.确定任务结算);
        物体("选择官职", 物体("结算操作", 结算面板).transform);
        按钮("撤退", 物体("撤退按钮", 结算面板, false).transform, "撤退", null);

        // 双方战场
        Transform b = 双方战场物体.transform;
        设置(双方战场脚本, "玩家辎重文本", 辎重文本(物体("玩家辎重", b).transform));
        设置(双方战场脚本, "敌人辎重文本", 辎重文本(物体("敌人辎重", b).transform));
        设置(双方战场脚本, "小兵容器", 物体("小兵容器", b).transform);
        设置(双方战场脚本, "小兵预制体", 小兵);
        // 按钮 with a non-null label adds a child named Text, which is the label found here.
        设置(双方战场脚本, "倍速文本", 按钮("倍速按钮", b, "倍速×1", 双方战场脚本.倍速).transform.Find("Text").GetComponent<Text>());
        Transform 战斗结果面板 = 物体("战斗结果面板", b, false).transform;
        设置(双方战场脚本, "战斗结果面板", 战斗结果面板);
        Transform 胜利 = 物体("胜利", 战斗结果面板, false).transform;
        Transform 信息 = 物体("信息", 胜利).transform;
        文本("标题", 信息).text = "战斗胜利";
        文本("战损", 信息);
        文本("缴获标题", 信息).text = "缴获";
        文本("缴获", 信息);
        按钮("继续前进按钮", 胜利, "继续前进", 双方战场脚本.胜利选择继续前进);
        按钮("确定按钮", 物体("副队战败", 战斗结果面板, false).transform, "副队战败", 双方战场脚本.副队战败确定);
        按钮("确定按钮", 物体("主队战败", 战斗结果面板, false).transform, "主队战败", 双方战场脚本.主队战败确定);

        // 辎重文本不被大地图盖住：地图把选中队伍的辎重写在那里
        s.遮挡[游戏首页物体] = new GameObject[] { 首页物体 };
        s.遮挡[双方战场物体] = new GameObject[] { 首页物体, 游戏首页物体 };
        // Every name here must be a child of 队伍准备 created above; a missing one makes Find return
        // null and .gameObject throw.
        s.遮挡[大地图面板] = Array.ConvertAll(new string[] { "营地", "队伍", "招募容器", "切换队伍场景按钮", "遣返按钮", "上交物资按钮", "开战按钮", "军功和队伍文本" }, 名称 => t.Find(名称).gameObject);
        s.遮挡[任务结算面板] = new GameObject[] { 大地图面板 };
        return s;
    }

    static GameObject 物体(string 名称, Transform 父, bool 显示 = true)
    {
        GameObject g = new GameObject(名称);
        g.transform.SetParent(父);
        g.SetActive(显示);
        return g;
    }

    static Text 文本(string 名称, Transform 父)
    {
        return 物体(名称, 父).AddComponent<Text>();
    }

    /// <summary>
    /// A null 标签 adds no Text child, an empty one adds a Text that 画面 skips until something sets
    /// it, and a null 点击 adds no listener.
    /// </summary>
    static Button 按钮(string 名称, Transform 父, string 标签, UnityAction 点击)
    {
        Button 按 = 物体(名称, 父).AddComponent<Button>();
        if (标签 != null) 文本("Text", 按.transform).text = 标签;
        if (点击 != null) 按.onClick.AddListener(点击);
        return 按;
    }

    static Text[] 辎重文本(Transform 父)
    {
        return new Text[] { 文本("队员", 父), 文本("负重", 父), 文本("士气", 父), 文本("食物", 父), 文本("箭矢", 父), 文本("马匹", 父) };
    }

    // 场景里序列化的字段
    static void 设置(object 脚本, string 字段, object 值)
    {
        // GetField returns null for an unknown name, so a misspelt field throws
        // NullReferenceException here while the scene is built; static fields are not searched.
        脚本.GetType().GetField(字段, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(脚本, 值);
    }

    /* ------------------玩家的操作------------------- */
    public GameObject 查找(string 路径)
    {
        // Each segment is a child index when it parses as an integer, otherwise a name where Find
        // takes the first match, as in 游戏首页/领取任务/任务容器/3; an index out of range or an unknown name
        // gives null.
        Transform t = 画布.transform;
        foreach (string 段 in 路径.Split('/'))
        {
            if (int.TryParse(段, out int i)) t = i < t.childCount ? t.GetChild(i) : null;
            else t = t.Find(段);
            if (t == null) return null;
        }
        return t.gameObject;
    }

    public void 等待(float 秒)
    {
        for (int i = 0, n = Mathf.RoundToInt(秒 / 帧长); i < n; i++) EngineLoop.RunFrame(帧长);
    }

    public string 点击(string 路径)
    {
        GameObject g = 查找(路径);
        Button 按 = g == null ? null : g.GetComponent<Button>();
        if (按 == null) return "没有这个按钮：" + 路径;
        if (!g.activeInHierarchy || 被遮住(g.transform) || !按.enabled || !按.interactable) return "按钮现在不能点：" + 路径;
        按.onClick.Invoke();
        // One frame after the listeners, so Update and coroutines react and objects they destroyed
        // are removed before the screen is printed.
        EngineLoop.RunFrame(帧长);
        return null;
    }

    public string 拖拽(string 路径, string 目标路径)
    {
        GameObject g = 查找(路径);
        GameObject 目标 = 查找(目标路径);
        if (g == null || 目标 == null) return "找不到：" + (g == null ? 路径 : 目标路径);
        if (!g.activeInHierarchy || 被遮住(g.transform)) return "现在不能拖：" + 路径;
        // One synthetic pointer event at the target's position, with the raycast hit set to the
        // target, goes to the begin, drag and end handlers in that order; only enabled handlers on
        // the dragged object are called.
        PointerEventData 事件 = new PointerEventData();
        事件.position = 目标.transform.position;
        事件.pointerCurrentRaycast.gameObject = 目标;
        foreach (IBeginDragHandler h in g.GetComponents<IBeginDragHandler>()) if (((Behaviour)h).enabled) h.OnBeginDrag(事件);
        foreach (IDragHandler h in g.GetComponents<IDragHandler>()) if (((Behaviour)h).enabled) h.OnDrag(事件);
        foreach (IEndDragHandler h in g.GetComponents<IEndDragHandler>()) if (((Behaviour)h).enabled) h.OnEndDrag(事件);
        EngineLoop.RunFrame(帧长);
        return null;
    }

    bool 被遮住(Transform t)
    {
        // Walks from t up through its parents and reports covered if any active key in 遮挡 lists
        // one of them, so covering a panel covers everything inside it.
        for (; t != null; t = t.parent)
            foreach (KeyValuePair<GameObject, GameObject[]> 项 in 遮挡)
                if (项.Key.activeInHierarchy && Array.IndexOf(项.Value, t.gameObject) >= 0) return true;
        return false;
    }

    // 每个显示出来的文字一行，每个能点的按钮一行
    public string 画面()
    {
        StringBuilder sb = new StringBuilder();
        画面(画布.transform, "", sb);
        return sb.ToString();
    }

    void 画面(Transform 父, string 路径, StringBuilder sb)
    {
        for (int i = 0; i < 父.childCount; i++)
        {
            Transform t = 父.GetChild(i);
            // activeSelf suffices because the walk only descends through active, uncovered
            // parents; a hidden or covered child is skipped with its whole subtree.
            if (!t.gameObject.activeSelf || 被遮住(t)) continue;
            int 同名 = 0;
            // When two or more siblings share a name the segment is the child index instead, so
            // ten 任务(Clone) entries print as 0 to 9; the index counts hidden siblings too,
            // matching GetChild in 查找.
            for (int j = 0; j < 父.childCount; j++) if (父.GetChild(j).name == t.name) 同名++;
            string p = 路径 + (同名 > 1 ? i.ToString() : t.name);
            Text 文 = t.GetComponent<Text>();
            // Colour tags are stripped and newlines turned into spaces so each text stays on one
            // line; empty texts are left out.
            if (文 != null && 文.text != "") sb.AppendLine(p + "：" + Regex.Replace(文.text, "</?color[^>]*>", "").Replace("\n", " "));
            Button 按 = t.GetComponent<Button>();
            if (按 != null && 按.enabled && 按.interactable) sb.AppendLine(p + " [按钮]");
            画面(t, p + "/", sb);
        }
    }
}
