/*
 * Runs one fight between a player team and an enemy team on a UI battlefield. 初始化战场页面 resets the
 * result panel and the loss tally, spawns each team's healthy soldiers into 10×5 grids kept on the
 * 数据 singleton, fills the supply texts and then sets 战场战斗开始, after which each 小兵战斗 acts on its
 * own. Update, and every soldier that falls, call 判断战斗结果, which ends the fight once either side's
 * count reaches zero. 战斗结果 settles morale, wounded and supplies and shows a result view. The
 * methods after it leave the battlefield, and 倍速 cycles the game speed stored in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class 双方战场:MonoBehaviour{
    /// <summary>
    /// Six texts, in the order 更新玩家辎重 fills them: members, load, morale, food, arrows, horses.
    /// </summary>
    [SerializeField]Text[] 玩家辎重文本;
    /// <summary>
    /// Same six-slot order as the player texts, filled by 更新敌人辎重.
    /// </summary>
    [SerializeField]Text[] 敌人辎重文本;
    [SerializeField]GameObject 小兵预制体;
    [SerializeField]Transform 小兵容器;
    /// <summary>
    /// Child 0 is the victory view, child 1 the defeat view for a team that is not the main team,
    /// and child 2 the defeat view for the main team; all three start hidden.
    /// </summary>
    [SerializeField]Transform 战斗结果面板;
    [SerializeField]Text 倍速文本;
    public 队伍类 玩家队伍;
    public 队伍类 敌人队伍;

    

    /// <summary>
    /// Polled only while a fight runs; 战斗结果 clears the flag, so the check stops once a result is
    /// shown.
    /// </summary>
    private void Update() {
        if(单例模式<数据>.单例.战场战斗开始){
            判断战斗结果();
        }
        
    }

    public void 初始化战场页面(队伍类 d1,队伍类 d2){
        gameObject.SetActive(true);
        战斗结果面板.gameObject.SetActive(false);
        战斗结果面板.GetChild(0).gameObject.SetActive(false);
        战斗结果面板.GetChild(1).gameObject.SetActive(false);
        战斗结果面板.GetChild(2).gameObject.SetActive(false);
        // The tally is rebuilt for each fight; 战败 adds one per fallen player soldier under its
        // name, and the victory view lists it.
        单例模式<数据>.单例.玩家战损=new Dictionary<string,int>();
        玩家队伍=d1;
        敌人队伍=d2;
       //清除场地
       清除战场();

       初始化玩家阵容(玩家队伍,小兵容器);

       更新玩家辎重(玩家队伍);

       初始化敌人阵容(敌人队伍,小兵容器);

       更新敌人辎重(敌人队伍);

       // Set only after both grids and counts exist, because this Update and every 小兵战斗.Update are
       // gated on it.
       单例模式<数据>.单例.战场战斗开始=true;
        
        // Restores the last chosen speed; on first run it stores 1 so 倍速 has a value to cycle
        // from.
        if(PlayerPrefs.HasKey("倍速")){
            Time.timeScale=PlayerPrefs.GetInt("倍速");
        }else{
            Time.timeScale=1;
            PlayerPrefs.SetInt("倍速",1);
        }
        
       
    }

    //清除战场
    private void 清除战场(){
        // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
        // and indexing by i reaches every old child; soldiers spawned later in the same call are
        // not touched.
        for (int i = 0; i < 小兵容器.childCount; i++)
        {
            Destroy(小兵容器.GetChild(i).gameObject);
        }

    }

    //初始化玩家阵营
    private void 初始化玩家阵容(队伍类 d,Transform t){
        // Reads 小兵列表 slots 0–49 row by row (index = row×5 + column), so the list needs at least 50
        // entries. Row 0 is the front at y = −636 and later rows step 53 down. Example: slot 13 is
        // row 2, column 3, placed at (576, −742).
        float x=0;
        float y=-333f-303f;
        float 横向间距=192;
        float 纵向间距=53;
        单例模式<数据>.单例.战场玩家队伍=new GameObject[10,5];
        单例模式<数据>.单例.战场玩家人数=0;
        int index=0;
        for (int i = 0; i < 10; i++)
        {
            x=0;
            for (int j = 0; j < 5; j++)
            {
                if(d.小兵列表[index]!=null&&d.小兵列表[index].健康){
                    小兵类 xb=d.小兵列表[index];
                    // Every fielded soldier starts mounted; 被攻击 uses this so a mounted soldier
                    // loses its horse before it falls.
                    xb.有马=true;
                    GameObject xb0=Instantiate(小兵预制体,t);
                    xb0.GetComponent<RectTransform>().anchoredPosition=new Vector2(x,y);
                    xb0.GetComponent<Text>().text=string.Format("<color={0}>{1}</color>",xb==d.队长?"#f1ff4f":"#ffffff",xb.小兵名称);
                    // The first forward target is one row spacing up, toward the enemy. The last
                    // argument is the morale modifier: morale ≥60 gives 0, ≤30 gives −20,
                    // otherwise −5 (e.g. 45 → −5); 小兵战斗 adds it to the soldier's power when
                    // defending and in melee.
                    xb0.AddComponent<小兵战斗>().初始化小兵(new Vector2(i,j),0,xb,new Vector2(x,y),new Vector2(x,y+纵向间距),d.士气>=60?0:d.士气<=30?-20:-5);
                    单例模式<数据>.单例.战场玩家队伍[i,j]=xb0;
                    单例模式<数据>.单例.战场玩家人数++;
                }else{
                    // Empty or wounded slots stay null, which 小兵战斗 reads as free space to advance
                    // into.
                    单例模式<数据>.单例.战场玩家队伍[i,j]=null;
                }
                x+=横向间距;
                index++;
            }
            y-=纵向间距;
        }
    }

//初始化敌军阵容
    private void 初始化敌人阵容(队伍类 d,Transform t){
        float x=0;
        // Mirrors the player layout: the enemy front row sits at y = −477, three spacings above
        // the player front, with later rows going up and soldiers advancing downward.
        float y=-477f;
        float 横向间距=192;
        float 纵向间距=53;
        单例模式<数据>.单例.战场敌人队伍=new GameObject[10,5];
        单例模式<数据>.单例.战场敌人人数=0;
        int index=0;
        for (int i = 0; i < 10; i++)
        {
            x=0;
            for (int j = 0; j < 5; j++)
            {
                if(d.小兵列表[index]!=null&&d.小兵列表[index].健康){
                    小兵类 xb=d.小兵列表[index];
                    xb.有马=true;
                    GameObject xb0=Instantiate(小兵预制体,t);
                    xb0.GetComponent<RectTransform>().anchoredPosition=new Vector2(x,y);
                    xb0.GetComponent<Text>().text=string.Format("<color={0}>{1}</color>",xb==d.队长?"#f1ff4f":"#ffffff",xb.小兵名称);
                    // Side 1 marks the enemy; its first forward target is one spacing down.
                    xb0.AddComponent<小兵战斗>().初始化小兵(new Vector2(i,j),1,xb,new Vector2(x,y),new Vector2(x,y-纵向间距),d.士气>=60?0:d.士气<=30?-20:-5);
                    单例模式<数据>.单例.战场敌人队伍[i,j]=xb0;
                    单例模式<数据>.单例.战场敌人人数++;
                }else{
                    单例模式<数据>.单例.战场敌人队伍[i,j]=null;
                }
                x+=横向间距;
                index++;
            }
            y+=纵向间距;
        }

        
    }

    //初始化玩家阵容辎重
    public void 更新玩家辎重(队伍类 d){
        // Called at setup and by 小兵战斗 whenever a horse or an arrow is used, so the shown counts
        // stay current.
        玩家辎重文本[0].text=string.Format("队员：{0}/{1}",d.队伍人数,d.队伍人数上限);
        玩家辎重文本[1].text=string.Format("负重：{0}/{1}",d.负重,d.负重上限);
        玩家辎重文本[2].text=string.Format("士气：{0}/{1}",d.士气,d.士气上限);
        玩家辎重文本[3].text=string.Format("食物：{0}",d.食物);
        玩家辎重文本[4].text=string.Format("箭矢：{0}",d.箭矢);
        玩家辎重文本[5].text=string.Format("马匹：{0}",d.马匹);
    }

    //初始化敌人阵容辎重
    public void 更新敌人辎重(队伍类 d){
        敌人辎重文本[0].text=string.Format("队员：{0}/{1}",d.队伍人数,d.队伍人数上限);
        敌人辎重文本[1].text=string.Format("负重：{0}/{1}",d.负重,d.负重上限);
        敌人辎重文本[2].text=string.Format("士气：{0}/{1}",d.士气,d.士气上限);
        敌人辎重文本[3].text=string.Format("食物：{0}",d.食物);
        敌人辎重文本[4].text=string.Format("箭矢：{0}",d.箭矢);
        敌人辎重文本[5].text=string.Format("马匹：{0}",d.马匹);

    }

    //战斗时，判断战斗结果
    public void 判断战斗结果(){
        // The enemy side is checked first.
        if(单例模式<数据>.单例.战场敌人人数==0){
            战斗结果(0);//胜利
        }
        if(单例模式<数据>.单例.战场玩家人数==0){
            战斗结果(1);//失败
        }

    }

    //v=0是胜利，1为失败
    public void 战斗结果(int v){
        // Speed returns to normal for the result view; the saved speed is reapplied at the next
        // setup.
        Time.timeScale=1;
        单例模式<数据>.单例.战场战斗开始=false;
        战斗结果面板.gameObject.SetActive(true);
        if(v==0){
            //获胜信息
            Dictionary<string,int> 战损=单例模式<数据>.单例.玩家战损;
            战斗结果面板.GetChild(0).gameObject.SetActive(true);

            //存储战斗信息
            单例模式<数据>.单例.战斗结果=0;
            单例模式<数据>.单例.敌人队伍数量--;

            //增加士气
            玩家队伍.士气+=20;
            战斗结果面板.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text="战损：";
            // Wounded soldiers other than the leader are removed from the roster, while the leader
            // is kept and healed; only the first 队伍人数上限 slots are checked.
            for (int i = 0; i < 玩家队伍.队伍人数上限; i++)
            {
                if(玩家队伍.小兵列表[i]!=null&&!玩家队伍.小兵列表[i].健康){
                    if(!玩家队伍.小兵列表[i].队长){
                        玩家队伍.小兵列表[i]=null;
                    }else{
                        玩家队伍.小兵列表[i].健康=true;
                    }
                }
            }

            // Each tally entry appends its count, then the name, then 重伤.
            foreach (KeyValuePair<string, int> kvp in 战损)
            {
                战斗结果面板.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text+=string.Format("{0}{1}重伤",kvp.Value,kvp.Key);
            }
            

            //缴获物资
            int 马匹=Mathf.Clamp(敌人队伍.马匹,0,玩家队伍.马匹上限-玩家队伍.马匹);
            // The horse capture above is capped by the free horse room, 马匹上限 − 马匹.
            玩家队伍.马匹+=马匹;
            // Food and arrows are each capped by the same free load room, computed separately.
            // Mathf.Clamp returns the max when that max is below the min, so a negative room would
            // give a negative amount; the next line turns it into 0. Example: room 30, enemy food
            // 50 and arrows 40 give 30 food and 30 arrows.
            int 食物=Mathf.Clamp(敌人队伍.食物,0,玩家队伍.负重上限-玩家队伍.负重);
            if(食物<0)食物=0;
            玩家队伍.食物+=食物;
            int 箭矢=Mathf.Clamp(敌人队伍.箭矢,0,玩家队伍.负重上限-玩家队伍.负重);
            if(箭矢<0)箭矢=0;
            玩家队伍.箭矢+=箭矢;
            战斗结果面板.GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text=string.Format("获得食物：{0}\n获得箭矢：{1}\n获得马匹：{2}",食物,箭矢,马匹);
            
            
        }else{
            // Only the view shown differs: child 2 for the main team, child 1 otherwise; both
            // record a loss and lower 玩家队伍数量.
            if(玩家队伍.玩家主队){
                战斗结果面板.GetChild(2).gameObject.SetActive(true);
                
                //存储战斗信息
                单例模式<数据>.单例.战斗结果=1;
                单例模式<数据>.单例.玩家队伍数量-=1;
                
            }else{
                战斗结果面板.GetChild(1).gameObject.SetActive(true);
                
                //存储战斗信息
                单例模式<数据>.单例.战斗结果=1;
                单例模式<数据>.单例.玩家队伍数量-=1;
            }

            //物资转移
            敌人队伍.食物+=单例模式<数据>.单例.参加战斗的玩家队伍.d.食物;
            敌人队伍.箭矢+=单例模式<数据>.单例.参加战斗的玩家队伍.d.箭矢;
            敌人队伍.马匹+=单例模式<数据>.单例.参加战斗的玩家队伍.d.马匹;
            

            //增加士气
            敌人队伍.士气+=20;
            // Enemy morale is capped at 100 after the gain.
            if(敌人队伍.士气>100){
                敌人队伍.士气=100;
            }

            //恢复伤兵
            for (int i = 0; i < 敌人队伍.队伍人数上限; i++)
            {
                // The same wounded handling as the victory branch, applied to the enemy roster.
                if(敌人队伍.小兵列表[i]!=null&&!敌人队伍.小兵列表[i].健康){
                    if(!敌人队伍.小兵列表[i].队长){
                        敌人队伍.小兵列表[i]=null;
                    }else{
                        敌人队伍.小兵列表[i].健康=true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// For a defeat of a team that is not the main team: closes the battlefield, sets 战斗结束 and puts
    /// the map back in its 大地图状态.
    /// </summary>
    public void 副队战败确定(){
        单例模式<数据>.单例.双方战场脚本.gameObject.SetActive(false);
        单例模式<数据>.单例.战斗结束=true;
        单例模式<数据>.单例.战场地图脚本.大地图状态=true;
    }
    /// <summary>
    /// For the main team's defeat: closes three screens and deletes the save file along with its
    /// PlayerPrefs flag.
    /// </summary>
    public void 主队战败确定(){
        单例模式<数据>.单例.双方战场脚本.gameObject.SetActive(false);
        单例模式<数据>.单例.队伍准备脚本.gameObject.SetActive(false);
        单例模式<数据>.单例.游戏首页脚本.gameObject.SetActive(false);
        存档.删除存档();
    }

    /// <summary>
    /// After a victory; same steps as 副队战败确定.
    /// </summary>
    public void 胜利选择继续前进(){
        单例模式<数据>.单例.双方战场脚本.gameObject.SetActive(false);
        单例模式<数据>.单例.战斗结束=true;
        单例模式<数据>.单例.战场地图脚本.大地图状态=true;
    }

    /// <summary>
    /// Cycles 1 → 2 → 4 → 1; any other stored value, including 0 for a missing key, goes to 1. The
    /// new speed is applied to Time.timeScale at once and shown in the label.
    /// </summary>
    public void 倍速(){
        if(PlayerPrefs.GetInt("倍速")==1){
            PlayerPrefs.SetInt("倍速",2);
        }else if (PlayerPrefs.GetInt("倍速")==2){
            PlayerPrefs.SetInt("倍速",4);
        }else{
            PlayerPrefs.SetInt("倍速",1);
        }
        Time.timeScale=PlayerPrefs.GetInt("倍速");
        倍速文本.text="倍速×"+PlayerPrefs.GetInt("倍速").ToString();
    }

}
