/*
 * Spins the object around its own up axis at 120 degrees per second, with a negative angle.
 */
using UnityEngine;

namespace HitBall
{
    public class BattleSkillRobotEffect : MonoBehaviour
    {
        private const float turnSpeed = -120;

        // Update is called once per frame
        private void Update()
        {
            this.transform.RotateAround(this.transform.position, this.transform.up, turnSpeed * Time.deltaTime);
        }
    }
}
