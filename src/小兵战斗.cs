/*
 * Drives one soldier as a small state machine: 0 decides, 1 advances one row, 2 strikes in melee
 * once per second, and 3 waits while an arrow coroutine runs. Its place is 小兵位置, a (row, column)
 * pair in the shared 数据 grids with row 0 at the front, and moving rewrites those cells so other
 * soldiers see the change. Strikes spawn text objects passed to 文字.初始化. 被攻击 rolls a hit chance,
 * may cost a horse first and otherwise calls 战败, which clears the cell, lowers the count and asks
 * 双方战场 to check the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class 小兵战斗:MonoBehaviour{
    public Vector2 小兵位置;
    public int 小兵状态;//状态0：判断状态;;1：移动；2：攻击；3：远程
    public int 阵营;
    public 小兵类 xb;
    public Vector2 当前坐标;
    public Vector2 前进坐标;
    private GameObject 攻击文字预制体;
    public float 攻击间隔计时;
    public RectTransform rt;
    public GameObject 敌人;
    /// <summary>
    /// The morale modifier from 双方战场 (0, −5 or −20), added to this soldier's power when defending
    /// and in melee.
    /// </summary>
    public int 战力差;
    /// <summary>
    /// Soldiers with a listed name get a 矢 projectile label; all others get 箭.
    /// </summary>
    private List<string> 拿弩的人=new List<string>(){"汉材官臂张","材官蹶张","汉材官蹶张士","汉荆楚勇士","汉缇骑射声校尉","汉缇骑"};
    
    public void 初始化小兵(Vector2 位置,int v,小兵类 小兵,Vector2 起点,Vector2 前方,int 战力增加){
        小兵位置=位置;
        阵营=v;
        xb=小兵;
        当前坐标=起点;
        前进坐标=前方;
        战力差=战力增加;
        rt=transform.GetComponent<RectTransform>();
        
        // Loaded once per soldier and used for every projectile and horse text it spawns.
        攻击文字预制体=Resources.Load("大地图预制体/攻击文字",typeof(GameObject)) as GameObject;
        小兵状态=0;
    }

    private void Update(){
        if(单例模式<数据>.单例.战场战斗开始){
            // State 3 has no case here, so the soldier idles until 蓄力 sets it back to 0.
            switch (小兵状态)
            {
                case 0:
                判断小兵状态(小兵状态);
                break;
                case 1:
                移动();
                break;
                case 2:
                攻击();
                break;
            }
        }
    }

    public void 被攻击(int v,int 战力){
        // The hit chance starts at 0.2, rises by 0.01 per point the attacker is stronger and falls
        // by 0.005 per point it is weaker. Example: own power 40 with modifier −5 is 35; an
        // attacker of 50 gives 0.35, and one of 25 gives 0.15.
        int 战力差异=xb.小兵战力+战力差;
        float 几率;
        if(战力-战力差异>0){
            几率=(战力-战力差异)*0.01f+0.2f;
        }else{
            几率=(战力-战力差异)*0.005f+0.2f;
        }
        
        if(UnityEngine.Random.Range(0f,1f)<=几率){
            // Mounted types absorb a hit by losing their horse while the team still has one in
            // stock; after that the soldier fights unmounted, and the next hit fells it.
            if(xb.小兵类型=="骑"||xb.小兵类型=="骑射"){
                if(xb.有马){
                    if(阵营==0){
                        if(单例模式<数据>.单例.双方战场脚本.玩家队伍.马匹>0){
                            单例模式<数据>.单例.双方战场脚本.玩家队伍.马匹--;
                            单例模式<数据>.单例.双方战场脚本.更新玩家辎重(单例模式<数据>.单例.双方战场脚本.玩家队伍);
                            跑马();
                        }else{
                            战败();
                        }
                    }else{
                        if(单例模式<数据>.单例.双方战场脚本.敌人队伍.马匹>0){
                            单例模式<数据>.单例.双方战场脚本.敌人队伍.马匹--;
                            单例模式<数据>.单例.双方战场脚本.更新敌人辎重(单例模式<数据>.单例.双方战场脚本.敌人队伍);
                            跑马();
                        }else{
                            战败();
                        }
                    }
                }else{
                    战败();
                }
            }else{
                战败();
            }
        }
    }

    private void 战败(){
        // Marking it unhealthy lets 战斗结果 later drop it from the roster, or heal it if it is the
        // leader.
        xb.健康=false;
        if(阵营==0){
            if(单例模式<数据>.单例.玩家战损.ContainsKey(xb.小兵名称)){
                单例模式<数据>.单例.玩家战损[xb.小兵名称]+=1;
            }else{
                单例模式<数据>.单例.玩家战损.Add(xb.小兵名称,1);
            }
            单例模式<数据>.单例.战场玩家队伍[(int)小兵位置.x,(int)小兵位置.y]=null;
            单例模式<数据>.单例.战场玩家人数--;
            
        }else{
            单例模式<数据>.单例.战场敌人队伍[(int)小兵位置.x,(int)小兵位置.y]=null;
            单例模式<数据>.单例.战场敌人人数--;
        }
        Destroy(gameObject);
        // Checked here as well as in Update, so the result is reached in the frame the last
        // soldier falls.
        单例模式<数据>.单例.双方战场脚本.判断战斗结果();
    }

    private void 跑马(){
        xb.有马=false;
        StartCoroutine(损失马匹());
    }

    IEnumerator 损失马匹(){
        GameObject 马=Instantiate(攻击文字预制体,this.transform);
        马.GetComponent<Text>().text="马";
        // The total drift is 300–600 units over 200 steps, e.g. 400 gives 2 per step. Player
        // horses drift down, away from the enemy, and enemy horses drift up; WaitForSeconds uses
        // scaled time, so a higher speed shortens the drift.
        int 直径=UnityEngine.Random.Range(300,601);
        float 距离=直径/200f;
        for (int i = 0; i < 200; i++)
        {
            马.GetComponent<RectTransform>().anchoredPosition-=new Vector2(0,阵营==0?距离:-距离);
            yield return new WaitForSeconds(0.01f);
        }
        Destroy(马);
    }

    private void 判断小兵状态(int v){
        // The front row fights in melee; resetting the timer delays the first blow by one scaled
        // second.
        if(小兵位置.x==0){
            小兵状态=2;
            攻击间隔计时=0;
        }else{
            if(阵营==0){
                // An empty cell one row ahead in the same column lets the soldier advance.
                // Otherwise only 射 and 骑射 soldiers with team arrows left will shoot, spending one
                // arrow per shot; all others stay in state 0 and check again next frame.
                if(单例模式<数据>.单例.战场玩家队伍[(int)小兵位置.x-1,(int)小兵位置.y]==null){
                    小兵状态=1;
                }else{
                    if(xb.小兵类型=="射"||xb.小兵类型=="骑射"){
                        if(阵营==0&&单例模式<数据>.单例.双方战场脚本.玩家队伍.箭矢>0){
                            小兵状态=3;
                            单例模式<数据>.单例.双方战场脚本.玩家队伍.箭矢--;
                            单例模式<数据>.单例.双方战场脚本.更新玩家辎重(单例模式<数据>.单例.双方战场脚本.玩家队伍);
                            创建射击箭矢(transform);
                        }else{
                            小兵状态=0;
                        }
                    }else{
                        小兵状态=0;
                    }
                }
            }else{
                if(单例模式<数据>.单例.战场敌人队伍[(int)小兵位置.x-1,(int)小兵位置.y]==null){
                    小兵状态=1;
                }else{
                    if((xb.小兵类型=="射"||xb.小兵类型=="骑射")&&单例模式<数据>.单例.双方战场脚本.敌人队伍.箭矢>0){
                        小兵状态=3;
                        单例模式<数据>.单例.双方战场脚本.敌人队伍.箭矢--;
                        单例模式<数据>.单例.双方战场脚本.更新敌人辎重(单例模式<数据>.单例.双方战场脚本.敌人队伍);
                        创建射击箭矢(transform);
                    }else{
                        小兵状态=0;
                    }
                }
            }
        }
    }

    private void 移动(){
        
        // Moves at 200 units per second; MoveTowards lands exactly on the target once it is within
        // one step, so this comparison ends the move.
        if(rt.anchoredPosition!=前进坐标){
            rt.anchoredPosition=Vector2.MoveTowards(rt.anchoredPosition,前进坐标,200f*Time.deltaTime);
        }else{
            // On arrival the soldier frees its cell, takes the cell one row forward and aims 53
            // units further toward the enemy, matching the row spacing used at setup.
            当前坐标=rt.anchoredPosition;
            前进坐标=rt.anchoredPosition-new Vector2(0,阵营==0?53:-53);
            if(阵营==0){
                单例模式<数据>.单例.战场玩家队伍[(int)小兵位置.x,(int)小兵位置.y]=null;
                单例模式<数据>.单例.战场玩家队伍[(int)小兵位置.x-1,(int)小兵位置.y]=gameObject;
                小兵位置-=new Vector2(1,0);
                前进坐标=当前坐标+new Vector2(0,53);
            }else{
                单例模式<数据>.单例.战场敌人队伍[(int)小兵位置.x,(int)小兵位置.y]=null;
                单例模式<数据>.单例.战场敌人队伍[(int)小兵位置.x-1,(int)小兵位置.y]=gameObject;
                小兵位置-=new Vector2(1,0);
                前进坐标=当前坐标-new Vector2(0,53);
            }
            小兵状态=0;
        }
    }

    private void 攻击(){
        // Strikes once the summed scaled time reaches one second, then resets the timer; with no
        // target left the strike is skipped, but the timer still resets.
        if(攻击间隔计时>=1){
            敌人=选择敌人(阵营==1?单例模式<数据>.单例.战场玩家队伍:单例模式<数据>.单例.战场敌人队伍);
            if(敌人!=null){
                Vector2 敌人位置=敌人.GetComponent<小兵战斗>().小兵位置;
                GameObject g=Instantiate(攻击文字预制体,this.transform);
                g.GetComponent<Text>().text="砍";
                // Parenting to the target keeps the world position, so 坐标 is the attacker's offset
                // from the target; the text then moves to the battlefield container, again keeping
                // its world position.
                g.transform.SetParent(敌人.transform);
                Vector2 坐标=g.GetComponent<RectTransform>().anchoredPosition;
                g.transform.SetParent(this.transform.parent);
                // Melee passes the soldier's power including the morale modifier.
                g.AddComponent<文字>().初始化(敌人位置,xb.小兵战力+战力差,坐标
                ,300,阵营==0?0:1,0);
            }
            
            攻击间隔计时=0;
        }else{
            攻击间隔计时+=Time.deltaTime;
        }
    }

    private void 创建射击箭矢(Transform t){
        GameObject 箭矢=Instantiate(攻击文字预制体,this.transform);
        箭矢.GetComponent<Text>().text=拿弩的人.Contains(xb.小兵名称)?"矢":"箭";
        StartCoroutine(蓄力(箭矢));
    }

    IEnumerator 蓄力(GameObject g){
        float 射击间隔=xb.射击间隔;
        // Draws the arrow back 2 units per step over 10 steps, spreading 射击间隔 seconds across them.
        // The target is picked only at release, so a target lost meanwhile is replaced, or the
        // shot is dropped.
        for (int i = 0; i < 10; i++)
        {
            g.GetComponent<RectTransform>().anchoredPosition-=new Vector2(0,阵营==0?2:-2);
            yield return new WaitForSeconds(射击间隔/10f);
        }
        敌人=选择敌人(阵营==1?单例模式<数据>.单例.战场玩家队伍:单例模式<数据>.单例.战场敌人队伍);
        if(敌人==null){
            Destroy(g);
            小兵状态=0;
            yield break;
        }
        Vector2 敌人位置=敌人.GetComponent<小兵战斗>().小兵位置;
        g.transform.SetParent(敌人.transform);
        Vector2 坐标=g.GetComponent<RectTransform>().anchoredPosition;
        g.transform.SetParent(this.transform.parent);
        // Ranged shots pass the soldier's power without the morale modifier.
        g.AddComponent<文字>().初始化(敌人位置,xb.小兵战力,坐标
        ,1000,阵营==0?0:1,1);
        // Returning to state 0 lets the next shot or move be decided afresh.
        小兵状态=0;
    }

    private GameObject 选择敌人(GameObject[,] 数组){
        // Scans the opposing grid from its front row back; within a row it tries its own column,
        // then columns at growing distance, lower index first. Example: column 2 checks 2, 1, 3,
        // 0, 4 in each row. It returns null only when that grid is empty.
        int y=(int)小兵位置.y;
        for (int i = 0; i < 10; i++)
        {
            if(数组[i,(int)小兵位置.y]!=null){
                return 数组[i,(int)小兵位置.y];
            }

            for (int j = 1; j < 5; j++)
            {
                if(y-j>=0){
                    if(数组[i,(int)小兵位置.y-j]!=null){
                        return 数组[i,(int)小兵位置.y-j];
                    }
                }
                if(y+j<5){
                    if(数组[i,(int)小兵位置.y+j]!=null){
                        return 数组[i,(int)小兵位置.y+j];
                    }
                }
                
            }

        }
        return null;
    }
}
