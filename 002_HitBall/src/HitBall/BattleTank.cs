/*
 * Drives the player's tank in battle: Shoot aims the turret toward the pointer, plays a muzzle
 * effect and knocks the tank and barrel back. Update then eases them back to rest over 0.3
 * seconds. Skill effects hang under the ammo transform and are cleared on the next shot. The most
 * recently awakened tank is reachable through inst.
 */
using UnityEngine;

namespace HitBall
{
    public class BattleTank : MonoBehaviour
    {
        public static BattleTank inst;

        public int tankId { get; private set; }
        private Transform head;
        private Transform paoTong;
        private Vector3 posTank;
        private Vector3 posPaoTong;
        public Transform ammo { get; private set; }
        private Vector3 back = new Vector3(0, 0, 0.2f);
        private float duration = 0.3f;
        private float timeLeft;

        /// <summary>
        /// Needs a child named a, a child b under it, and ammo under b. The rest positions stored
        /// here are what the recoil offsets from.
        /// </summary>
        private void Awake()
        {
            inst = this;
            this.gameObject.isStatic = true;
            this.head = this.transform.Find("a");
            this.paoTong = this.head.Find("b");
            this.ammo = this.paoTong.Find("ammo");
            this.posPaoTong = this.paoTong.localPosition;
            this.posTank = this.transform.localPosition;
        }

        public BattleTank SetTankId(int tankId)
        {
            this.tankId = tankId;

            return this;
        }


        /// <summary>
        /// Example: tankId 25 gives 10 × 100 / 100 = 10, and each step of the id adds 0.1.
        /// </summary>
        public float ammoMass //子弹质量  (75 + tankId) / 100f*10
        {
            get { return 10 * (75 + this.tankId) / 100f; }
        }

        public void Shoot()
        {
            if (GameData.GetData<bool>("opt_shake"))
            {
                GameCtrl.Shock();
            }
            var screenShootPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y,
                BattleCtrl.inst.shootDistance); //发射点
            screenShootPos = Camera.main.ScreenToWorldPoint(screenShootPos);

            var screenCenterShootPos = new Vector3(Screen.width / 2, Input.mousePosition.y,
                BattleCtrl.inst.shootDistance); //发射点
            screenCenterShootPos = Camera.main.ScreenToWorldPoint(screenCenterShootPos);

            var vectorCenter = screenCenterShootPos - this.transform.position; //屏幕中点到物体的射线 

            var vectorShoot = screenShootPos - this.transform.position; //摄像机到物体的角度 射线

            // Vector3.Angle is unsigned, from 0 to 180 degrees, so the side of the screen the
            // pointer is on supplies the sign below.
            var zValue = Vector3.Angle(vectorCenter, vectorShoot);

            if (Input.mousePosition.x < Screen.width / 2)
            {
                zValue = -zValue;
            }

            //y轴旋转
            this.head.localRotation = Quaternion.Euler(0, zValue, 0);

            this.showShootEffect();
            // For recoil, both the barrel and the whole tank jump 0.2 back along local z, and
            // Update moves them forward linearly as timeLeft runs out; halfway through, the offset
            // is 0.1.
            this.paoTong.localPosition = this.posPaoTong - this.back;
            this.transform.localPosition = this.posTank - this.back;

            this.timeLeft = this.duration;

            // The fire effect is moved off ammo in the same callback that parents it there, so
            // this cleanup clears only skill effects.
            this.RemoveSkillEffect();
        }

        private void Update()
        {
            if (this.timeLeft > 0)
            {
                this.timeLeft -= Time.deltaTime;

                var t = this.back * this.timeLeft / this.duration;
                this.paoTong.localPosition = this.posPaoTong - t;
                this.transform.localPosition = this.posTank - t;
            }
        }

        private void showShootEffect()
        {
            // The prefab arrives through a callback. The instance is placed 0.25 ahead of ammo,
            // then reparented to the tank's parent so it stays put while the barrel recoils.
            GameCtrl.inst.GetBattleEffectPrefab(this.getFirEffect(), delegate(GameObject prefab)
            {
                var eInstance = Instantiate(prefab).transform;
                eInstance.SetParent(this.ammo);
                eInstance.localPosition = Vector3.forward * 0.25f;
                eInstance.SetParent(this.transform.parent);
                eInstance.localScale = Vector3.one * 0.5f;
                eInstance.gameObject.AddComponent<BattleDisappear>().SetChangeScale(false);
            });
        }

        /// <summary>
        /// Ids map by ranges: up to 9 gives fire_0, 10 to 12 gives fire_1, and 37 and above gives
        /// fire_7.
        /// </summary>
        private string getFirEffect()
        {
            if (this.tankId <= 9)
            {
                return "Effect_Tank_fire_0";
            }

            if (this.tankId <= 12)
            {
                return "Effect_Tank_fire_1";
            }

            if (this.tankId <= 15)
            {
                return "Effect_Tank_fire_2";
            }

            if (this.tankId <= 21)
            {
                return "Effect_Tank_fire_3";
            }

            if (this.tankId <= 26)
            {
                return "Effect_Tank_fire_4";
            }

            if (this.tankId <= 30)
            {
                return "Effect_Tank_fire_5";
            }

            if (this.tankId <= 36)
            {
                return "Effect_Tank_fire_6";
            }

            return "Effect_Tank_fire_7";
        }

        /// <summary>
        /// The effect is attached under ammo at zero offset, so it moves with the barrel and is
        /// removed by RemoveSkillEffect, which Shoot calls.
        /// </summary>
        public void showSkillEffect()
        {
            string effectRes = BattleCtrl.inst.isUsingRobot ? "Effect_Skill_Robot_Pre" : "Effect_Skill_Hole_Pre";
            GameCtrl.inst.GetBattleEffectPrefab(effectRes, delegate(GameObject prefab)
            {
                var eInstance = Instantiate(prefab).transform;
                eInstance.SetParent(this.ammo);
                eInstance.localPosition = Vector3.zero;
                eInstance.localRotation = Quaternion.identity;
                eInstance.localScale = Vector3.one;
            });
        }

        public void RemoveSkillEffect()
        {
            for (var i = this.ammo.childCount - 1; i >= 0; i--)
            {
                Destroy(this.ammo.GetChild(i).gameObject);
            }
        }
    }
}
