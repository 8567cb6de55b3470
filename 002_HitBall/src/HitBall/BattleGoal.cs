/*
 * Lets a goal leave a hole and return: SaveBeforeGoHole records its parent and rigidbody mass (-1
 * means no rigidbody), and RestoreOutHole restores the parent and re-adds a rigidbody with that
 * mass. doDisappear hands the object to BattleDisappear once.
 */
using UnityEngine;

namespace HitBall
{
	public class BattleGoal : MonoBehaviour
	{
		private Transform myParent;
		private float mass;
		public void SaveBeforeGoHole()
		{
			myParent = transform.parent;

			mass = -1;
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null) {
				mass = body.mass;
			}
		}
		public void RestoreOutHole()
		{
			transform.SetParent(myParent);
			if (mass >= 0) {
				Rigidbody body = GetComponent<Rigidbody>();
				if (body == null) {
					body = gameObject.AddComponent<Rigidbody>();
				}
				body.mass = mass;
			}
		}
		public void doDisappear()
		{
			if (GetComponent<BattleDisappear>() == null) {
				gameObject.AddComponent<BattleDisappear>();
				Destroy(this);
			}
		}
	}
}
