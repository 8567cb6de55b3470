/*
 * Reports whether a named video ad is ready, but only on changes. It starts UNKNOWN and checks
 * once in its constructor, so the first result always fires the callback; later checks fire it
 * only when READY and NOT_READY swap. AutoRefresh repeats the check by passing a 2-second delay to
 * doLoop.
 */
namespace HitBall
{
	public class AD_VideoDetectReady : BaseComponent
	{
		const float DELAY_TO_CHECK_READY = 2.0f;	// 2秒检查一次，需要时做的频繁点
		const float DELAY_TO_RECHECK_READY = 30f;	// 30秒检查一次，常态下检查

		enum States
		{
			UNKNOWN,
			READY,
			NOT_READY,
		}

		string adName;
		States state;
		Callback<bool> onAdReady;

		public bool isReady { get { return state == States.READY; } }

		public AD_VideoDetectReady(string adName, Callback<bool> onAdReady = null) : base(null)
		{
			state = States.UNKNOWN;
			if (string.IsNullOrEmpty(adName))
				adName = "";	// 防止自动关闭

			this.adName = adName;
			this.onAdReady = onAdReady;

			checkReady();
		}

		public void AutoRefresh()
		{
			doLoop(DELAY_TO_CHECK_READY, checkReady);
		}

		void checkReady()
		{
			try
			{
				// Test mode counts as ready. If the check throws, the error is logged and the
				// state is kept.
				onReady(GameCtrl.isTestAd || ADUtils.IsAdReady(adName));
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogError(string.Format("@@@@@@@@ VideoAD is ready {0} : {1}", adName, e.Message));
			}
		}

		void onReady(bool isReady)
		{
			if (isReady)
			{
				if (state != States.READY)
				{
					state = States.READY;

					if (onAdReady != null)
						onAdReady(true);
				}
			}
			else
			{
				if (state != States.NOT_READY)
				{
					state = States.NOT_READY;

					if (onAdReady != null)
						onAdReady(false);
				}
			}
		}
	}
}
