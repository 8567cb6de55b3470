/*
 * Tracks one chapter's win and loss. On Awake it registers itself as the static instance, gives
 * every descendant tagged as a goal a BattleGoal, and counts them. Each physics step checkSucc
 * reports success when no BattleGoal remains in the scene. Unless a skill is in use, checkFail
 * reports failure once the ammo is used up and all goals and balls are nearly still.
 * haveCheckSuccOrFail makes either result fire once, and skills set it to suppress both.
 */
using UnityEngine;using System.Collections;
namespace HitBall
{/**格斗章节*/
public class BattleChapter:MonoBehaviour
{public static BattleChapter inst;
    /**检查过胜利or失败了吗*/
    public bool haveCheckSuccOrFail=false;
    void Awake(){inst=this;
        haveCheckSuccOrFail=false;
        AddGoals(transform);
        goalCount=GetComponentsInChildren<BattleGoal>().Length;
    }
    /**(递归)添加目标*/
    void AddGoals(Transform trans){
        for(int i=0;i<trans.childCount;i++){
            AddGoals(trans.GetChild(i));
        }
        if(trans.tag.StartsWith("xxtk_goal")&&trans.GetComponent<BattleGoal>()==null) {
            trans.gameObject.AddComponent<BattleGoal>();
        }
    }
    /**让目标重力=true*/
    private bool isSetUseGravity=false;
    public void SetGoalUseGravity(){
        // Runs once per chapter instance; goals without a rigidbody are only logged and left
        // unchanged.
        if(isSetUseGravity){return;}isSetUseGravity=true;
        BattleGoal[] allGoals=transform.GetComponentsInChildren<BattleGoal>();
        foreach(BattleGoal goal in allGoals){
            if(goal.GetComponent<Rigidbody>()==null){
                Debug.Log("没刚体："+goal.name);
            }else{
                goal.GetComponent<Rigidbody>().useGravity=true;
            }
        }
    }
    /**检查成功*/
    private void checkSucc(){
        if (haveCheckSuccOrFail) {return; }
        BattleGoal target=FindObjectOfType<BattleGoal>();
        if (target == null) {
            haveCheckSuccOrFail=true;
            BattleCtrl.inst.doChapterSucc();
        }
    }
    /**目标*/
    int goalCount=0;
    /**检查失败*/
    private void checkFail(){
        if(haveCheckSuccOrFail){return; }
        //球用光了
        if(BattleCtrl.inst.ammoCount<=0){
            //场上还剩余Goal
            BattleGoal[] goals=FindObjectsOfType<BattleGoal>();
            if(goals.Length==0){return;}
            int count=0;
            //目标全部静止&&
            foreach(BattleGoal goal in goals){
                if(BattleCtrl.isLittleVelocity(goal.gameObject)==false){return; }
                // Goals carrying BattleDisappear, BattleGoalInSkillHole or BattleGoalInAmmo5Clear
                // are not counted as remaining.
                if(goal.GetComponent<BattleDisappear>()==null
                    &&goal.GetComponent<BattleGoalInSkillHole>()==null
                    &&goal.GetComponent<BattleGoalInAmmo5Clear>()==null){
                    count++;
                }
            }
            //为零
            if(count==0){return;}
            //目标数量变少时，艝判定
            if(count<goalCount){goalCount=count;return;}
            //子弹全部静止
            BattleAmmo[] ammos=FindObjectsOfType<BattleAmmo>();
            foreach(BattleAmmo ammo in ammos){
                if(BattleCtrl.isLittleVelocity(ammo.gameObject)==false){return; }
            }
            {
                haveCheckSuccOrFail=true;
                BattleCtrl.inst.doChapterFail();
            }
        }
    }
    private void FixedUpdate()
    {checkSucc();
        if(BattleCtrl.inst.isUseSkill){
            return;
        }
        checkFail();
    }
}}
