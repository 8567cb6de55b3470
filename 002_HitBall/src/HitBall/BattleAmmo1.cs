/*
 * Plain shot behaviour. After Shoot stores the owning BattleAmmo, every collision is passed to its
 * dealShootGoal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace HitBall
{
    public class BattleAmmo1 : MonoBehaviour
    {
        BattleAmmo ammo;

        public void Shoot(BattleAmmo ammo)
        {
            this.ammo = ammo;
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Shoot must have run first, or ammo is still null here.
            ammo.dealShootGoal(collision.gameObject);
        }
    }
}
