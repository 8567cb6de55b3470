/*
 * Ammo4 behaviour attached by BattleAmmo.Shoot. It turns the ammo upright, re-aims its velocity
 * along the new forward and puts a TurnRound spinner on the parent. Each collision except
 * "xxtk_kqq" stops that spinner unless the target is ground, removes the FixedJoint on the
 * parent's child named "1", then passes the hit to BattleAmmo.dealShootGoal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///   战斗地图中，使用不同炮弹的处理4 碰撞
/// </summary>
namespace HitBall
{
    public class BattleAmmo4 : MonoBehaviour
    {
        BattleAmmo ammo;

        public void Shoot(BattleAmmo ammo)
        {
            this.ammo = ammo;
            showAmmoEffect();
        }

        void showAmmoEffect()
        {
            // 始终保证转动过程中，姿态直立向上
            transform.localRotation = Quaternion.identity;

            // Recomputed because resetting the rotation changed forward after BattleAmmo.Shoot set
            // the first velocity.
            GetComponent<Rigidbody>().velocity = transform.forward * BattleCtrl.inst.shootVelocity;
            if (transform.parent.GetComponent<TurnRound>() == null)
            {
                transform.parent.gameObject.AddComponent<TurnRound>().angleSpeedZ = BattleCtrl.inst.ammo4TurnSpeed;
            }
        }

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

        private void OnCollisionEnter(Collision collision)
        {
            GameObject obj = collision.gameObject;
            // BattleAmmo on the same object already handles "xxtk_kqq".
            if (obj.tag == "xxtk_kqq")
                return;
            showAmmoType4Effect(obj);
            ammo.dealShootGoal(collision.gameObject);
        }
    }
}
