/*
 * Runs the robot skill. Shoot stops and hides the ball, then showSkillEffect casts two downward
 * rays onto the Floor layer, one under the top-center of the screen and one under the mouse x,
 * both at shootDistance depth. If both hit, a "skill" object is made at the first point, with a
 * child "skillEffect" at the second that tweens to the parent's origin while four robot effects
 * spawn around it. After sendToHoleDelay every goal and obstacle in the chapter gets a
 * BattleGoalInSkillRobot aimed at the skill object. Once the effects finish, the skill object is
 * destroyed and the chapter is counted as won.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using FOR.Utils;using FOR.Base;using DG.Tweening;
namespace HitBall
{/**球-机器人技能*/
public class BattleAmmoSkillRobot:MonoBehaviour
{BattleAmmo ammo;
    /**把目标发给黑洞前的延时（秒）*/
    const float sendToHoleDelay=0.2f;
    /**技能位置*/
    Vector3[] poses=new Vector3[]{Vector3.left*1.5f,Vector3.back*1.5f,Vector3.right*1.5f,Vector3.forward*1.5f};
    /**技能*/
    GameObject skill;
    /**技能特效*/
    GameObject skillEffect;
    /**射击*/
    public void Shoot(BattleAmmo ammo){this.ammo=ammo;
        //取得刚体
        Rigidbody Rigidbody=GetComponent<Rigidbody>();Rigidbody.useGravity=false;
        Rigidbody.velocity=Vector3.zero;
        //子弹隐藏
        GetComponent<MeshRenderer>().enabled=false;
        //取得碰撞盒
        Collider Collider=GetComponent<Collider>();
        Collider.isTrigger=true;
        //技能特效
        showSkillEffect();
    }
    /**技能特效*/
    private void showSkillEffect(){
        //射线检测
        Vector3 startPos=new Vector3(Screen.width/2,Screen.height,BattleCtrl.inst.shootDistance);
        Vector3 worldStartPos=Camera.main.ScreenToWorldPoint(startPos);
        RaycastHit hit1;
        if(Physics.Raycast(worldStartPos, Vector3.down,out hit1, 1000, LayerMask.GetMask("Floor"))){
            //设置投掷物位置=射线检测到的位置
            skill=new GameObject();skill.name="skill";
            skill.transform.position=hit1.point;
            skill.transform.localScale=Vector3.one;
        }
        Vector3 endPos=new Vector3(Input.mousePosition.x,Screen.height,BattleCtrl.inst.shootDistance);
        Vector3 worldEndPos=Camera.main.ScreenToWorldPoint(endPos);
        RaycastHit hit2;
        // skill is null when the first ray missed; in that case, or if this ray misses, the ball
        // object is destroyed and no skill runs.
        if(skill!=null&&Physics.Raycast(worldEndPos, Vector3.down,out hit2, 1000, LayerMask.GetMask("Floor"))){
            //设置投掷物位置=射线检测到的位置
            skillEffect=new GameObject();skillEffect.name="skillEffect";
            skillEffect.transform.position=hit2.point;
            skillEffect.transform.localScale=Vector3.one*0.5f;
            skillEffect.AddComponent<BattleSkillRobotEffect>();
            skillEffect.transform.SetParent(skill.transform);
            //加载机器人特效
            GameCtrl.inst.GetBattleEffectPrefab("Effect_Skill_Robot",delegate(GameObject prefab){
                GameCtrl.PlayShortSound("Sound_machine_skill");
                StartCoroutine(addSkillEffect(prefab));
            });
            // Moving to local zero slides the effect from the point under the mouse to the first
            // hit point, linearly over one second.
            skillEffect.transform.DOLocalMove(Vector3.zero,1).SetEase(Ease.Linear);
            //类加光效果
            Invoke("sendAllGoalToHole",sendToHoleDelay);
        }else{
            Destroy(gameObject);
        }
    }
    /**添加特效*/
    private IEnumerator addSkillEffect(GameObject prefab){
        // Spawning takes four 0.1 s waits, then 4.5 s more pass before the chapter ends, so
        // success comes about 4.9 s after the prefab loads.
        for (int i=0;i<poses.Length;i++) {
            Transform trans=GameObject.Instantiate(prefab).transform;
            trans.SetParent(skillEffect.transform);trans.localPosition=poses[i];
            trans.localScale=Vector3.one;
            //间隔0.1秒
            yield return new WaitForSeconds(0.1f);
        }
        //格斗者们开始行动=>骚一会
        yield return new WaitForSeconds(4.5f);
        //游戏结束了
        Destroy(skill);
        BattleCtrl.inst.ClearUsingSkill();
        BattleCtrl.inst.doChapterSucc();
    }
    /**把章节内的所有目标发给黑洞*/
    private void sendAllGoalToHole(){
        //晃一晃
        BattleShakeCamera.Shake(3,0.1f);
        //格斗章节正在检查胜利or失败中=>跳过检查
        BattleChapter.inst.haveCheckSuccOrFail=true;
        //格斗者们开始行动
        BattleGoalInSkillRobot.Reset();
        List<GameObject> goals=new List<GameObject>();
        GetAllGameObjects(BattleChapter.inst.transform,ref goals);
        // The first pass attaches components to every object and the second calls Calc, so all
        // components exist before any Calc runs.
        foreach(GameObject go in goals){
            //没处理过
            if(go.GetComponent<BattleGoalInSkillRobot>()==null){
                go.AddComponent<BattleGoalInSkillRobot>().GoHole(skill.transform);
            }
        }
        //让所有非静态的目标弹飞
        foreach(GameObject go in goals){
            // After the first loop every listed object has the component, either added there or
            // already present.
            go.GetComponent<BattleGoalInSkillRobot>().Calc();
        }
    }
    /**递归检查游戏物体，获得所有满足条件的*/
    void GetAllGameObjects(Transform trans,ref List<GameObject> objs){
        for(int i=0;i<trans.childCount;i++){
            GetAllGameObjects(trans.GetChild(i),ref objs);
        }
        //物检测
        if(trans.tag.StartsWith("xxtk_goal")||trans.tag.StartsWith("xxtk_obstacle")){objs.Add(trans.gameObject);}
    }
}}
