/*
 * Ammo5 behaviour attached by BattleAmmo.Shoot. The ammo flies with its mesh hidden, and its first
 * contact with a goal-tagged object, by trigger or collision, uses up its one effect. A bomb goal
 * explodes if BattleCtrl.CanBreakGlass accepts the ammo. Any other goal clears all objects within
 * ammo5Raduis of it that share its exact tag, then the ammo's first child is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///   战斗地图中，使用不同炮弹的处理5 碰撞
/// </summary>
namespace HitBall
{
    public class BattleAmmo5 : MonoBehaviour
    {
        BattleAmmo ammo;
        bool ammoEffectValid = true;

        public void Shoot(BattleAmmo ammo)
        {
            this.ammo = ammo;
            ammoEffectValid = true;
            GetComponent<MeshRenderer>().enabled = false;
        }

        void showAmmoType5Effect(GameObject obj)
        {
            if (!ammoEffectValid)
                return;
            // The flag is cleared before the bomb check, so a bomb hit also uses up the effect,
            // even when no explosion follows.
            ammoEffectValid = false;

            if (obj.tag.StartsWith("xxtk_goal_bomb"))
            {
                // 爆破特殊炮弹可以爆炸类型的陷阱
                if (BattleCtrl.CanBreakGlass(gameObject))
                {
                    BattleCtrl.inst.doBombExplosion(obj);
                }
                return;
            }

            List<GameObject> goals = new List<GameObject>();
            Collider[] surroundObjects = Physics.OverlapSphere(obj.transform.position, BattleCtrl.inst.ammo5Raduis);
            foreach (Collider collider in surroundObjects)
            {
                // Exact tag match, so hitting "xxtk_goal_wood" gathers only "xxtk_goal_wood"
                // objects, not other goal kinds.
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

        private void OnTriggerEnter(Collider other)
        {
            GameObject obj = other.gameObject;
            if (obj.tag.StartsWith("xxtk_goal"))
            {
                showAmmoType5Effect(obj);
                return;
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            GameObject obj = collision.gameObject;
            if (obj.tag.StartsWith("xxtk_goal"))
            {
                showAmmoType5Effect(obj);
                return;
            }
        }
    }
}
