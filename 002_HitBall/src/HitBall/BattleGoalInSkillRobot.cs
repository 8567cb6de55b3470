/*
 * Animates a goal after a hole captures it: the goal is reparented under the hole and its
 * physics-driven motion is switched off. Each frame it then orbits the hole while being pushed
 * outward and lifted, and gravity gradually pulls it down. All instances share static height and
 * distance extents, so the order is Reset once, GoHole on every goal, then Calc on each. Update
 * does nothing until both a hole and Calc are in place.
 */
using UnityEngine;


namespace HitBall
{
    public class BattleGoalInSkillRobot : MonoBehaviour
    {
        private readonly float turnSpeed = -5;
        private readonly float leaveSpeed = 1;
        private Transform hole;
        private readonly Vector3 upSpeed = Vector3.up * 2;

        private float realTurnSpeed;


        //******************以下是动态数据
        private Vector3 velocityV = Vector3.zero;

        private bool calcAll = false;
        private static float yMax;
        private static float yMin;
        private static float distMax;

        /// <summary>
        /// Sets sentinels so that the first GoHole call overwrites both y bounds.
        /// </summary>
        public static void Reset()
        {
            yMax = -1000000;
            yMin = 1000000;
            distMax = 0;
        }


        /// <summary>
        /// Higher goals spin faster: with yMin 0 and yMax 2, a goal at y 0 turns at -5 degrees per
        /// second and one at y 2 at -5 × 41 = -205. Lift falls off with height, from 2 units per
        /// second at y 0 to none at yMax. If every goal had the same y, the divisor yMax - yMin is
        /// zero.
        /// </summary>
        public void Calc()
        {
            var addTurn = 40;
            //y轴高的旋转速度快
            this.realTurnSpeed = this.turnSpeed * (1 + addTurn * (this.transform.localPosition.y - yMin) / (yMax - yMin));

            //y轴高的向上移动速度快
            this.velocityV = this.upSpeed * (1 - this.transform.localPosition.y / yMax);

            this.calcAll = true;
        }

        /// <summary>
        /// Extents are taken from the position in the previous parent's space, before SetParent,
        /// while Calc and Update read the position relative to the hole.
        /// </summary>
        public BattleGoalInSkillRobot GoHole(Transform hole)
        {
            if (distMax < this.transform.localPosition.magnitude)
            {
                distMax = this.transform.localPosition.magnitude;
            }

            if (yMax < this.transform.localPosition.y)
            {
                yMax = this.transform.localPosition.y;
            }

            if (yMin > this.transform.localPosition.y)
            {
                yMin = this.transform.localPosition.y;
            }

            this.hole = hole;
            this.transform.SetParent(hole);

            var rg = this.GetComponent<Rigidbody>();
            if (rg != null)
            {
                rg.useGravity = false;
                rg.velocity = Vector3.zero;
            }

            var collider = this.GetComponent<Collider>();
            collider.isTrigger = false;

            //停止移动
            //停止自身旋转
            var turnAround = this.gameObject.GetComponent<TurnAround>();
            if (turnAround != null)
            {
                Destroy(turnAround);
            }

            //停止位移
            var movement = this.gameObject.GetComponent<Movement>();
            if (movement != null)
            {
                Destroy(movement);
            }

            return this;
        }

        // Update is called once per frame
        void Update()
        {
            if (this.hole != null && this.calcAll)
            {
                this.transform.RotateAround(this.hole.position, Vector3.up, this.realTurnSpeed * Time.deltaTime);

                //平面方向增加离心力
                var toControl = new Vector3(this.transform.localPosition.x, 0, this.transform.localPosition.z);
                // Outward speed grows from 1 at the hole's centre to 6 at a local distance of
                // distMax.
                var addLeaveSpeedScale = 1;
                var addLeaveSpeedScaleMax = 5;
                var addLeaveSpeed = toControl.normalized *
                                 ((addLeaveSpeedScaleMax * this.transform.localPosition.magnitude) / distMax +
                                  addLeaveSpeedScale) * this.leaveSpeed;

                // The move uses velocityV from before this frame's gravity step.
                var velocityPlane = this.velocityV + addLeaveSpeed;

                //重力下降-上升的速度
                this.velocityV += Physics.gravity * Time.deltaTime;

                //合并计算完了
                this.transform.localPosition += velocityPlane * Time.deltaTime;
            }
        }
    }
}
