/*
 * Handles every shot type in one component, which keeps the ammo type id and a skill flag and
 * decides each effect itself instead of attaching per-type helpers. Shoot sets up the Rigidbody
 * and collider and starts the visual for the type. OnCollisionEnter (solid shots) and
 * OnTriggerEnter (skill shots and trigger targets) then dispatch by tag to the type effects and to
 * the material handlers. The ammoEffectValid flag makes the Ammo2 and Ammo5 effects fire once, and
 * keeps the Ammo3 pull active until FixedUpdate sees the ammo at rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///   战斗地图中，使用不同炮弹的处理0-BattleAmmo
/// </summary>
namespace HitBall
{
    public class BattleAmmo0 : MonoBehaviour
    {
        int typeId;
        /// <summary>
        /// Local scale of the skill hole effect relative to the ammo, which has already been scaled
        /// by ammoScaleSkill.
        /// </summary>
        const float skillEffectScale = 0.2f;
        public bool isSkill { get; private set; }
        /// <summary>
        /// Shoot resets it to true. The Ammo2 explosion, the Ammo5 clear and stopAmmoType3Effect
        /// clear it.
        /// </summary>
        private bool ammoEffectValid = true;

        private void Awake()
        {
            // 标记为静态物体
            gameObject.isStatic = true;
        }

        /// <summary>
        /// Here isSkill is an explicit argument, unlike BattleAmmo, which derives it from the id.
        /// </summary>
        public void Shoot(int id, float mass, bool isSkill = false)
        {
            typeId = id;
            this.isSkill = isSkill;
            ammoEffectValid = true;

            Rigidbody rigidbody = GetComponent<Rigidbody>();
            if (rigidbody == null)
                rigidbody = gameObject.AddComponent<Rigidbody>();

            rigidbody.mass = mass;
            // Skill shots fly straight without gravity. Their trigger collider means their hits
            // arrive only through OnTriggerEnter.
            if (isSkill)
            {
                rigidbody.velocity = transform.forward * BattleCtrl.inst.shootVelocitySkill;
                rigidbody.useGravity = false;
                // 技能炮弹设置为无反弹效果
                rigidbody.mass = 1000000;
                GetComponent<Collider>().isTrigger = true;
                showSkillEffect();
            }
            else
            {
                rigidbody.velocity = transform.forward * BattleCtrl.inst.shootVelocity;
                GetComponent<Collider>().isTrigger = false;
                if (typeId == AmmoType.Ammo5)
                {
                    GetComponent<MeshRenderer>().enabled = false;
                }
                showAmmoEffect();
            }
        }

        private void showAmmoEffect()
        {
            if (typeId == AmmoType.Ammo2)
            {

            }
            else if (typeId == AmmoType.Ammo3)
            {

            }
            else if (typeId == AmmoType.Ammo5)
            {

            }
            else if (typeId == AmmoType.Ammo4)
            {
                // 始终保证转动过程中，姿态直立向上
                transform.localRotation = Quaternion.identity;

                // The velocity set in Shoot used the facing from before the rotation reset, so it
                // is recomputed from the new forward.
                GetComponent<Rigidbody>().velocity = transform.forward * BattleCtrl.inst.shootVelocity;
                // The spinner is attached to the parent, not the ammo. The null check keeps it to
                // one per parent.
                if (transform.parent.GetComponent<TurnRound>() == null)
                {
                    transform.parent.gameObject.AddComponent<TurnRound>().angleSpeedZ = BattleCtrl.inst.ammo4TurnSpeed;
                }
            }
        }

        void showSkillEffect()
        {
            transform.localScale *= BattleCtrl.inst.ammoScaleSkill;
            GetComponent<MeshRenderer>().enabled = false;
            // The effect prefab arrives through a callback. It is parented at the ammo's origin,
            // so it moves with the ammo in flight.
            GameCtrl.inst.GetBattleEffectPrefab("Effect_Skill_Hole", (GameObject prefab) =>
            {
                Transform effect = GameObject.Instantiate(prefab).transform;
                effect.SetParent(transform);
                effect.localPosition = new Vector3(0, 0, 0);
                effect.localScale = Vector3.one * skillEffectScale;
                effect.gameObject.AddComponent<BattleSkillHoleEffect>();
            });
        }

        /// <summary>
        /// The flag is cleared before the prefab is requested, so later goal hits cannot start a
        /// second explosion, even before the callback has run.
        /// </summary>
        void showAmmoType2Effect()
        {
            if (!ammoEffectValid)
                return;
            ammoEffectValid = false;
            // 弹出爆炸特效    6个pico大炮弹击中炮击冲击特效Effect_Ammo_2_explosion
            GameCtrl.PlayShortSound("Sound_ammo2_explosion");
            GameCtrl.inst.GetBattleEffectPrefab("Effect_Ammo_2_explosion", (GameObject prefab) =>
            {
                Transform effect = GameObject.Instantiate(prefab).transform;
                // The effect is placed in the parent's space at the ammo's local position, at 2.5
                // times the ammo's scale. It gets its own BattleDisappear with
                // SetChangeScale(false).
                effect.SetParent(transform.parent);
                effect.localPosition = transform.localPosition;
                effect.localScale = transform.localScale * 2.5f;
                effect.gameObject.AddComponent<BattleDisappear>().SetChangeScale(false);
                // 为了和表现一致，进一步优化。修改爆炸的中心点为炮弹在局部坐标系下的父物体坐标下的坐标
                BattleCtrl.inst.doExplosion(transform.position, BattleCtrl.inst.ammo2ExplosionForce, BattleCtrl.inst.ammo2ExplosionRaduis, null);
            });
        }

        /// <summary>
        /// Bomb and glass targets are handled on every hit, whatever the flag. The pull into the
        /// hole happens only while ammoEffectValid is true. Nothing here clears the flag, so the
        /// pull repeats on each goal hit until stopAmmoType3Effect runs.
        /// </summary>
        void showAmmoType3Effect(GameObject obj)
        {
            string tag = obj.tag;
            if (tag.StartsWith("xxtk_goal_bomb"))
            {
                if (canBreakGlass())
                {
                    BattleCtrl.inst.doBombExplosion(obj);
                }
            }
            else if (tag.StartsWith("xxtk_goal_glass"))
            {
                if (canBreakGlass())
                {
                    BattleCtrl.inst.doGlassBreak(obj);
                }
            }
            if (!ammoEffectValid)
                return;

            // 弹出果冻效果    3个魔幻加特林光波炮弹右边一层
            Collider[] surroundObjects = Physics.OverlapSphere(transform.position, BattleCtrl.inst.ammo3Raduis);
            foreach (Collider collider in surroundObjects)
            {
                BattleGoal goal = collider.GetComponent<BattleGoal>();
                // Colliders without BattleGoal are ignored, and goals that already carry
                // BattleGoalInAmmo3Hole are skipped, so no goal is pulled in twice.
                // SaveBeforeGoHole is called before GoHole and pairs with RestoreOutHole in
                // stopAmmoType3Effect.
                if (collider.GetComponent<BattleGoalInAmmo3Hole>() == null && goal != null)
                {
                    goal.SaveBeforeGoHole();
                    collider.gameObject.AddComponent<BattleGoalInAmmo3Hole>().GoHole(transform);
                }
            }
        }

        /// <summary>
        /// The inner pass calls RestoreOutHole on every BattleGoal under the ammo, and it repeats
        /// once per child the ammo has. With no children it runs zero times.
        /// </summary>
        void stopAmmoType3Effect()
        {
            ammoEffectValid = false;
            // 把物体从洞中的物体移出
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                foreach (var child in gameObject.GetComponentsInChildren<BattleGoal>())
                {
                    child.RestoreOutHole();
                }
            }
        }

        /// <summary>
        /// This check runs only for Ammo3 while the pull is active. It fires once, because
        /// stopAmmoType3Effect clears the flag.
        /// </summary>
        private void FixedUpdate()
        {
            // 当静止的时候，停止类型三的效果，表现为：物体受重力回复下落到静止的状态
            if (AmmoType.Ammo3 == typeId && ammoEffectValid && isStoped())
            {
                stopAmmoType3Effect();
            }
        }

        /// <summary>
        /// Any non-ground contact disables the parent's spinner. Every contact, ground included,
        /// removes the FixedJoint on the parent's child named "1" if one exists.
        /// </summary>
        void showAmmoType4Effect(GameObject obj)
        {
            if (obj.tag != "xxtk_ground")
            {
                TurnRound round = transform.parent.GetComponent<TurnRound>();
                if (round != null)
                {
                    round.enabled = false;
                }
                // 停止陀螺转动之后，陀螺还会继续保持和自身绑定的刚体继续一段时间的移动。暂未解决方案，这里暂用后续的炮弹落地或者击中目标之后延时一段时间的销毁来解决这个问题
            }

            // 销毁钉死金属盘子
            if (transform.parent.Find("1") != null)
            {
                FixedJoint joint = transform.parent.Find("1").GetComponent<FixedJoint>();
                if (joint != null)
                {
                    Destroy(joint);
                }
            }
        }

        /// <summary>
        /// Bomb goals are exploded on each hit and return before the flag is checked, so they do
        /// not use up the single clear. For any other goal, the first hit clears every object
        /// within ammo5Raduis of the struck object whose tag equals its tag exactly. For example, a
        /// "xxtk_goal_wood" hit clears nearby "xxtk_goal_wood" objects but not "xxtk_goal_glass".
        /// </summary>
        void showAmmoType5Effect(GameObject obj)
        {
            if (obj.tag.StartsWith("xxtk_goal_bomb"))
            {
                // 爆破特殊炮弹可以爆炸类型的陷阱
                if (canBreakGlass())
                {
                    BattleCtrl.inst.doBombExplosion(obj);
                }
                return;
            }

            if (!ammoEffectValid)
                return;
            ammoEffectValid = false;

            List<GameObject> goals = new List<GameObject>();
            Collider[] surroundObjects = Physics.OverlapSphere(obj.transform.position, BattleCtrl.inst.ammo5Raduis);
            foreach (Collider collider in surroundObjects)
            {
                if (collider.tag == obj.tag)
                {
                    goals.Add(collider.gameObject);
                }
            }
            BattleCtrl.inst.doClearGoals(goals, transform);

            if (transform.childCount > 0)
            {
                // 销毁播放Mesh的物体
                Destroy(transform.GetChild(0).gameObject);
            }
        }

        /// <summary>
        /// "xxtk_kqq" takes priority over everything. Ammo4 then stops spinning for non-ground
        /// targets, and ground ends the shot. Skill shots pull any goal or obstacle into their
        /// hole, once per object, and stop there, so only non-skill Ammo5 reaches the last check.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            GameObject obj = other.gameObject;
            string tag = obj.tag;
            if (tag == "xxtk_kqq")
            {
                BattleCtrl.inst.clearKQQ(null);
                return;
            }

            if (typeId == AmmoType.Ammo4)
            {
                showAmmoType4Effect(obj);
            }

            if ("xxtk_ground" == tag)
            {
                onShootGround();
                return;
            }

            // 如果是技能释放的炮弹，撞击到物件，则把物件坐在黑洞里面
            if (isSkill)
            {
                if (tag.StartsWith("xxtk_goal") || tag.StartsWith("xxtk_obstacle"))
                {
                    if (obj.GetComponent<BattleGoalInSkillHole>() == null)
                    {
                        obj.AddComponent<BattleGoalInSkillHole>().GoHole(transform);
                    }
                }
                else if ("xxtk_ground" == tag)
                {
                    doDisappear();
                }
                return;
            }

            if (typeId == AmmoType.Ammo5 && tag.StartsWith("xxtk_goal"))
            {
                showAmmoType5Effect(obj);
                return;
            }
        }

        /// <summary>
        /// Skill shots are triggers and are ignored here. "xxtk_kqq" returns before anything else,
        /// the Ammo4 effect runs even for ground contact, and ground ends the shot before any type
        /// effect.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            if (isSkill)
                return;
            GameObject obj = collision.gameObject;
            string tag = obj.tag;
            if (tag == "xxtk_kqq")
            {
                BattleCtrl.inst.clearKQQ(null);
                return;
            }
            if (typeId == AmmoType.Ammo4)
            {
                showAmmoType4Effect(obj);
            }
            if (tag.StartsWith("xxtk_ground"))
            {
                // 地板落地碰撞
                onShootGround();
                return;
            }
            // Ammo2's first goal hit explodes, and once the flag is cleared later goal hits fall
            // through to the material handlers below. Ammo3 goal hits always return after the hole
            // effect, which already covers glass and bombs.
            if (typeId == AmmoType.Ammo2 && ammoEffectValid)
            {
                if (tag.StartsWith("xxtk_goal"))
                {
                    showAmmoType2Effect();
                    return;
                }
            }
            else if (typeId == AmmoType.Ammo3)
            {
                if (tag.StartsWith("xxtk_goal"))
                {
                    showAmmoType3Effect(obj);
                    return;
                }
            }
            else if (typeId == AmmoType.Ammo5 && tag.StartsWith("xxtk_goal"))
            {
                showAmmoType5Effect(obj);
                return;
            }
            // 撞击物件
            if (tag.StartsWith("xxtk_goal_glass"))
            {
                onShootGlass(obj);
                return;
            }
            if (tag.StartsWith("xxtk_goal_wood"))
            {
                onShootWood(obj);
                return;
            }
            if (tag.StartsWith("xxtk_goal_stone"))
            {
                onShootStone(obj);
                return;
            }
            if (tag.StartsWith("xxtk_goal_bomb"))
            {
                onShootBomb(obj);
                return;
            }
            // Obstacles are recognised here, but shootObstacle does nothing.
            if (tag.StartsWith("xxtk_obstacle"))
            {
                shootObstacle(obj);
                return;
            }
        }

        void onShootGlass(GameObject obj)
        {
            if (canBreakGlass())
            {
                BattleCtrl.inst.doGlassBreak(obj);
            }
        }

        void onShootWood(GameObject obj)
        {
            GameCtrl.PlayShortSound("Sound_knockWood");
        }

        void onShootStone(GameObject obj)
        {
            GameCtrl.PlayShortSound("Sound_knockStone");
        }

        void onShootBomb(GameObject obj)
        {
            if (canBreakGlass())
            {
                BattleCtrl.inst.doBombExplosion(obj);
            }
        }

        void shootObstacle(GameObject obj)
        {
        }

        void onShootGround()
        {
            // 发射到地上之后，消失
            doDisappear();
        }

        void doDisappear()
        {
            // 当为技能炮弹的时候，停止 中心黑洞粒子特效
            foreach (var child in gameObject.GetComponentsInChildren<BattleGoalInSkillHole>())
            {
                child.enabled = false;
            }
            if (GetComponent<BattleDisappear>() == null)
            {
                gameObject.AddComponent<BattleDisappear>();
            }
        }

        /// <summary>
        /// Breaking glass or bombs requires that BattleCtrl.isLittleVelocity does not report the
        /// ammo as slow. isStoped is the same test without the negation.
        /// </summary>
        bool canBreakGlass()
        {
            return !BattleCtrl.isLittleVelocity(gameObject);
        }

        bool isStoped()
        {
            return BattleCtrl.isLittleVelocity(gameObject);
        }
    }
}
