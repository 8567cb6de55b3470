/*
 * Ammo2 behaviour attached by BattleAmmo.Shoot. The first collision with a goal-tagged object
 * plays a sound and spawns an explosion effect plus a physics blast at the ammo. Every other
 * collision, including goal hits after that, goes to BattleAmmo.dealShootGoal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///   战斗地图中，使用不同炮弹的处理2 碰撞
/// </summary>
namespace HitBall
{
    public class BattleAmmo2 : MonoBehaviour
    {
        BattleAmmo ammo;
        bool ammoEffectValid = true;

        public void Shoot(BattleAmmo ammo)
        {
            this.ammo = ammo;
            ammoEffectValid = true;
        }

        void showAmmoType2Effect()
        {
            if (!ammoEffectValid)
                return;
            // Cleared before the prefab request, so a second goal contact cannot start another
            // explosion.
            ammoEffectValid = false;
            // 弹出爆炸特效    6个pico大炮弹击中炮击冲击特效Effect_Ammo_2_explosion
            GameCtrl.PlayShortSound("Sound_ammo2_explosion");
            // The blast is centred on the ammo's world position as read when the callback runs,
            // with force and radius taken from BattleCtrl.
            GameCtrl.inst.GetBattleEffectPrefab("Effect_Ammo_2_explosion", (GameObject prefab) =>
            {
                Transform effect = GameObject.Instantiate(prefab).transform;
                effect.SetParent(transform.parent);
                effect.localPosition = transform.localPosition;
                effect.localScale = transform.localScale * 2.5f;
                effect.gameObject.AddComponent<BattleDisappear>().SetChangeScale(false);
                // 为了和表现一致，进一步优化。修改爆炸的中心点为炮弹在局部坐标系下的父物体坐标下的坐标
                BattleCtrl.inst.doExplosion(transform.position, BattleCtrl.inst.ammo2ExplosionForce, BattleCtrl.inst.ammo2ExplosionRaduis, null);
            });
        }

        private void OnCollisionEnter(Collision collision)
        {
            GameObject obj = collision.gameObject;
            string tag = obj.tag;
            if (ammoEffectValid && tag.StartsWith("xxtk_goal"))
            {
                showAmmoType2Effect();
                return;
            }
            ammo.dealShootGoal(collision.gameObject);
        }
    }
}
