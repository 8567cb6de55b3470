/*
 * Launches a cannon shot and routes what it hits. Shoot gives the object a Rigidbody with the
 * requested mass and forward speed, then attaches one per-type behaviour component (BattleAmmo1 to
 * BattleAmmo5 or a skill variant) and hands it this instance. Those components call back into
 * dealShootGoal for ordinary material hits, while this class checks every contact for the
 * "xxtk_kqq" and ground tags itself. Disappearing goes through doDisappear, which attaches
 * BattleDisappear at most once and, for skill shots, releases the skill slot in BattleCtrl.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///   战斗地图中，使用不同炮弹的处理
/// </summary>
namespace HitBall
{
    /// <summary>
    /// Ammo ids passed to BattleAmmo.Shoot. The values matter because Shoot treats every id above
    /// Ammo5 as a skill shot.
    /// </summary>
    public class AmmoType
    {
        public const int Ammo1 = 1;
        public const int Ammo2 = 2;
        public const int Ammo3 = 3;
        public const int Ammo4 = 4;
        public const int Ammo5 = 5;
        public const int AmmoSkillHole = 10;
        public const int AmmoSkillRobot = 11;
    }

    public class BattleAmmo : MonoBehaviour
    {
        int typeId;
        /// <summary>
        /// True when the id given to Shoot is above Ammo5, e.g. 10 or 11. doDisappear reads it to
        /// decide whether to free the skill.
        /// </summary>
        public bool isSkill { get; private set; }

        public void Shoot(int id, float mass)
        {
            typeId = id;
            isSkill = id > AmmoType.Ammo5;
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            if (rigidbody == null)
                rigidbody = gameObject.AddComponent<Rigidbody>();

            rigidbody.mass = mass;
            // Velocity follows the object's current facing, so the ammo must be oriented before
            // Shoot is called.
            rigidbody.velocity = transform.forward * BattleCtrl.inst.shootVelocity;
            GetComponent<Collider>().isTrigger = false;

            if (id == AmmoType.Ammo2)
            {
                gameObject.AddComponent<BattleAmmo2>().Shoot(this);
            }
            else if (id == AmmoType.Ammo3)
            {
                gameObject.AddComponent<BattleAmmo3>().Shoot(this);
            }
            else if (id == AmmoType.Ammo4)
            {
                gameObject.AddComponent<BattleAmmo4>().Shoot(this);
            }
            else if (id == AmmoType.Ammo5)
            {
                gameObject.AddComponent<BattleAmmo5>().Shoot(this);
            }
            else if (id == AmmoType.AmmoSkillHole)
            {
                gameObject.AddComponent<BattleAmmoSkillHole>().Shoot(this);
            }
            else if (id == AmmoType.AmmoSkillRobot)
            {
                gameObject.AddComponent<BattleAmmoSkillRobot>().Shoot(this);
            }
            else
            {
                // Any id not matched above falls back to BattleAmmo1, including Ammo1 and unlisted
                // values. BattleAmmo1 only forwards collisions to dealShootGoal.
                gameObject.AddComponent<BattleAmmo1>().Shoot(this);
            }
        }

        /// <summary>
        /// Trigger contacts get the same tag handling as solid ones below. The two checks are
        /// independent ifs, and they run in addition to the per-type component's own callbacks on
        /// the same object.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "xxtk_kqq")
            {
                BattleCtrl.inst.clearKQQ(null);
            }
            if (other.gameObject.tag == "xxtk_ground")
            {
                doDisappear();
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.tag == "xxtk_kqq")
            {
                BattleCtrl.inst.clearKQQ(null);
            }
            if (collision.gameObject.tag == "xxtk_ground")
            {
                doDisappear();
            }
        }

        void doDisappear()
        {
            // 当为技能炮弹的时候，停止 中心黑洞粒子特效
            foreach (var child in gameObject.GetComponentsInChildren<BattleGoalInSkillHole>())
            {
                child.enabled = false;
            }
            // Because of this check, repeated ground hits add the BattleDisappear component only
            // once and call ClearUsingSkill at most once per shot.
            if (GetComponent<BattleDisappear>() == null)
            {
                gameObject.AddComponent<BattleDisappear>();
                // 消失的时候 释放炮弹可用
                if (isSkill)
                    BattleCtrl.inst.ClearUsingSkill();
            }
        }

        /// <summary>
        /// Routes a hit by tag prefix, and the first matching prefix wins. A tag matching none of
        /// them, such as "xxtk_obstacle", does nothing. The per-type components call this for hits
        /// they do not handle themselves.
        /// </summary>
        public void dealShootGoal(GameObject obj)
        {
            string tag = obj.tag;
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
        }

        public void onShootGlass(GameObject obj)
        {
            // Glass and bombs react only when BattleCtrl.CanBreakGlass accepts this ammo. Wood and
            // stone just play a knock sound.
            if (BattleCtrl.CanBreakGlass(gameObject))
            {
                BattleCtrl.inst.doGlassBreak(obj);
            }
        }

        public void onShootWood(GameObject obj)
        {
            GameCtrl.PlayShortSound("Sound_knockWood");
        }

        public void onShootStone(GameObject obj)
        {
            GameCtrl.PlayShortSound("Sound_knockStone");
        }

        public void onShootBomb(GameObject obj)
        {
            if (BattleCtrl.CanBreakGlass(gameObject))
            {
                BattleCtrl.inst.doBombExplosion(obj);
            }
        }

        /// <summary>
        /// Public entry with the same effect as touching a "xxtk_ground" object.
        /// </summary>
        public void onShootGround()
        {
            doDisappear();
        }
    }
}
