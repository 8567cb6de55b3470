/*
 * Ammo3 behaviour attached by BattleAmmo.Shoot. While active, each goal collision handles glass
 * and bomb targets and pulls every nearby BattleGoal into a hole around the ammo. FixedUpdate ends
 * the effect once the ammo is nearly still, clearing the flag and calling RestoreOutHole on the
 * goals under the ammo. After that, collisions go to BattleAmmo.dealShootGoal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///   战斗地图中，使用不同炮弹的处理3 碰撞
/// </summary>
namespace HitBall
{
    public class BattleAmmo3 : MonoBehaviour
    {
        BattleAmmo ammo;
        bool ammoEffectValid = true;

        public void Shoot(BattleAmmo ammo)
        {
            this.ammo = ammo;
            ammoEffectValid = true;
        }

        void showAmmoType3Effect(GameObject obj)
        {
            string tag = obj.tag;
            if (tag.StartsWith("xxtk_goal_bomb"))
            {
                if (BattleCtrl.CanBreakGlass(gameObject))
                {
                    BattleCtrl.inst.doBombExplosion(obj);
                }
            }
            else if (tag.StartsWith("xxtk_goal_glass"))
            {
                if (BattleCtrl.CanBreakGlass(gameObject))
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
                // Goals already in a hole are skipped, so repeated goal hits only pull in new
                // ones. Colliders without BattleGoal are ignored.
                if (collider.GetComponent<BattleGoalInAmmo3Hole>() == null && goal != null)
                {
                    goal.SaveBeforeGoHole();
                    collider.gameObject.AddComponent<BattleGoalInAmmo3Hole>().GoHole(transform);
                }
            }
        }

        void stopAmmoType3Effect()
        {
            // The RestoreOutHole pass repeats once per child of the ammo. With no children, no
            // goal is restored.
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
        /// ammoEffectValid starts true, so this check runs from the first physics step. The stop
        /// happens once, because it clears the flag.
        /// </summary>
        private void FixedUpdate()
        {
            // 当静止的时候，停止类型三的效果，表现为：物体受重力回复下落到静止的状态
            if (ammoEffectValid && isStoped())
            {
                stopAmmoType3Effect();
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            GameObject obj = collision.gameObject;
            string tag = obj.tag;
            if (ammoEffectValid && tag.StartsWith("xxtk_goal"))
            {
                showAmmoType3Effect(obj);
                return;
            }
            ammo.dealShootGoal(collision.gameObject);
        }

        bool isStoped()
        {
            return BattleCtrl.isLittleVelocity(gameObject);
        }
    }
}
