/*
 * Captures a goal in a water-ammo hole: GoHole reparents it to the hole and removes its rigidbody,
 * so physics no longer moves it.
 */
using UnityEngine;

namespace HitBall
{
	/// <summary>
	/// 水弹（特殊子弹-ID:3）
	/// </summary>
	public class BattleGoalInAmmo3Hole : MonoBehaviour
	{
		private Transform hole;
		private Rigidbody rb;

		public BattleGoalInAmmo3Hole GoHole(Transform hole)
		{
			this.hole = hole;
			transform.SetParent(hole);

			rb = GetComponent<Rigidbody>();
			if (rb != null) {
				rb.useGravity = false;
				rb.velocity = Vector3.zero;
				Destroy(rb);
				rb = null;
			}

			return this;
		}
	}
}
