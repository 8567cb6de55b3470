/*
 * Pulls a goal into the skill hole. GoHole copies the hole timings from BattleCtrl, reparents the
 * goal, removes its rigidbody, disables its collider and schedules BattleDisappear; Update then
 * orbits the goal around the hole's forward axis while lerping it toward the hole center.
 */
using UnityEngine;

namespace HitBall
{
	/// <summary>
	/// 入洞目标：自转+掉下+消失
	/// </summary>
	public class BattleGoalInSkillHole : MonoBehaviour
	{
		private float turnSpeed = 60;
		private float durationDisapear = 3;
		private Transform hole;

		public BattleGoalInSkillHole GoHole(Transform hole)
		{
			durationDisapear = BattleCtrl.inst.durationInHole;
			turnSpeed = BattleCtrl.inst.turnSpeedInHole;
			this.hole = hole;
			transform.SetParent(hole);
			Rigidbody rb = GetComponent<Rigidbody>();
			if (rb != null) {
				rb.useGravity = false;
				rb.velocity = Vector3.zero;
				Destroy(rb);
				rb = null;
			}
			GetComponent<Collider>().enabled = false;
			if (GetComponent<BattleDisappear>() == null) {
				gameObject.AddComponent<BattleDisappear>().SetDuration(durationDisapear);
			}

			return this;
		}

		private void Update()
		{
			if (hole != null) {
				transform.RotateAround(hole.position, hole.forward, turnSpeed * Time.deltaTime);
				transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.deltaTime * durationDisapear);
			}
		}
	}
}
