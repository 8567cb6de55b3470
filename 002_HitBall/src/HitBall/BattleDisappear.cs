/*
 * Removes its object after a duration, optionally shrinking it toward zero scale each frame, and
 * counts wood or stone progress by tag when attached. The chainable setters override the default
 * duration after AddComponent.
 */
using UnityEngine;
namespace HitBall
{
	public class BattleDisappear : MonoBehaviour
	{
		private bool isChangeScale = true;
		private float durationDisapear = 3, times;
		private void Awake()
		{
			durationDisapear = BattleCtrl.inst.durationDisappear;
			times = 0;
			if (tag.StartsWith("xxtk_goal_wood")) {
				PlayerTask.AddAmount("shootWood", 1);
			} else if (tag.StartsWith("xxtk_goal_stone")) {
				PlayerTask.AddAmount("shootWall", 1);
			}
		}
		public BattleDisappear SetDuration(float duration)
		{
			if (duration > 0) {
				durationDisapear = duration;
			}
			return this;
		}
		public BattleDisappear SetChangeScale(bool change)
		{
			isChangeScale = change;
			return this;
		}
		private void Update()
		{
			if (isChangeScale) {
				// The lerp factor scales with the duration, so a longer duration shrinks the
				// object faster.
				transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * durationDisapear);
			}

			times += Time.deltaTime;
			if (times >= durationDisapear) {
				Destroy(gameObject);
			}
		}
	}
}
