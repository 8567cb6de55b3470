/*
 * Makes any BattleGoal that reaches the ground disappear by calling its doDisappear, whether the
 * goal arrives as a solid collider or as a trigger.
 */
using UnityEngine;

namespace HitBall
{   
    public class BattleGround : MonoBehaviour
    {
        private void OnCollisionEnter(Collision collision)//碰撞器
        {
            BattleGoal goal = collision.gameObject.GetComponent<BattleGoal>();
            if (goal != null)
            {

                goal.doDisappear();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            BattleGoal goal = other.gameObject.GetComponent<BattleGoal>();
            if (goal != null)
            {

                goal.doDisappear();
            }
        }
    }
}
