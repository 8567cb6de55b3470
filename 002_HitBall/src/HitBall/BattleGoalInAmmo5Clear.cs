/*
 * Clears one goal after the delay set by BattleCtrl.doClearGoals. Update counts until the delay
 * passes; StartClear then hides the mesh, stops the rigidbody, plays the sound and spawns an
 * effect, and BattleDisappear removes the object after the duration.
 */
using UnityEngine;

namespace HitBall
{
	/// <summary>
	/// 熊熊弹（特殊子弹-ID:5）清除目标
	/// </summary>
	public class BattleGoalInAmmo5Clear : MonoBehaviour
	{
		private float delay, duration;
		private float time;

		public void SetStartDelay(float delay, float duration = 0)
		{
			time = 0;
			this.delay = delay;
			this.duration = duration > 0 ? duration : BattleCtrl.inst.ammo5ClearDuration;
		}
		private void StartClear()
		{
			GetComponent<MeshRenderer>().enabled = false;

			Rigidbody rb = GetComponent<Rigidbody>();
			if (rb != null) {
				rb.velocity = Vector3.zero;
				rb.useGravity = false;
			}

			GameCtrl.PlayShortSound("Sound_ammo5_disappearance");
			// Tags ending in cone use the second effect.
			string pName = tag.EndsWith("cone") ? "Effect_Ammo_5_dis2" : "Effect_Ammo_5_dis";
			GameCtrl.inst.GetBattleEffectPrefab(pName, delegate (GameObject prefab)
			{
				Transform trans = Instantiate(prefab).transform;
				trans.SetParent(transform);
				trans.localPosition = Vector3.zero;
				trans.localScale = Vector3.one * 0.55f;
				gameObject.AddComponent<BattleDisappear>().SetDuration(duration).SetChangeScale(false);
			});
		}

		private void Update()
		{
			if (time <= delay) {
				time += Time.deltaTime;
				// Once time passes the delay, counting stops, so StartClear runs only once.
				if (time > delay) {
					StartClear();
				}
			}
		}
	}
}
