/*
 * Turns a fired ball into a black-hole skill projectile. Shoot makes the rigidbody gravity-free,
 * very heavy and moving forward at the skill speed, and makes its collider a trigger. It then
 * hides the ball mesh and attaches the loaded hole effect as a child. Each goal or obstacle the
 * trigger touches is handed to BattleGoalInSkillHole, aimed at this transform.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using FOR.Utils;using FOR.Base;
namespace HitBall
{/**球-孔技能*/
public class BattleAmmoSkillHole:MonoBehaviour
{BattleAmmo ammo;
    /**孔技能的特效缩放倍数*/
    const float skillEffectScale=0.2f;
    /**射击*/
    public void Shoot(BattleAmmo ammo){this.ammo=ammo;
        //取得刚体
        Rigidbody Rigidbody=GetComponent<Rigidbody>();Rigidbody.useGravity=false;
        //设置质量
        Rigidbody.mass=1000000;
        Rigidbody.velocity=transform.forward*BattleCtrl.inst.shootVelocitySkill;
        //取得碰撞盒
        Collider Collider=GetComponent<Collider>();
        // As a trigger the ball passes through objects instead of pushing them, and only
        // OnTriggerEnter reacts to contacts.
        Collider.isTrigger=true;
        //技能特效
        showSkillEffect();
    }
    /**技能特效*/
    private void showSkillEffect(){
        transform.localScale*=BattleCtrl.inst.ammoScaleSkill;
        //子弹隐藏
        GetComponent<MeshRenderer>().enabled=false;
        //加载黑洞特效
        GameCtrl.inst.GetBattleEffectPrefab("Effect_Skill_Hole",delegate(GameObject prefab){Transform trans=GameObject.Instantiate(prefab).transform;
            trans.SetParent(transform);trans.localPosition=new Vector3(0,0,0);
            trans.localScale=Vector3.one*skillEffectScale;
            trans.gameObject.AddComponent<BattleSkillHoleEffect>();
        });
    }
    /**碰撞-进入*/
    void OnTriggerEnter(Collider other)
    {GameObject go=other.gameObject;
        string tag=go.tag;
        //物检测
        if(tag.StartsWith("xxtk_goal")||tag.StartsWith("xxtk_obstacle")){
            //没有处理过
            if(go.GetComponent<BattleGoalInSkillHole>()==null){
                // The null check stops a second contact from adding a duplicate component to the
                // same object.
                go.AddComponent<BattleGoalInSkillHole>().GoHole(transform);
            }
        }
    }
}}
