/*
 * Drives a button that plays a named video ad. The button stays hidden until its
 * AD_VideoDetectReady reports the ad ready. A click starts playback through ADUtils, and the
 * result comes back to onPlayed, which records GameTJ stats and passes the outcome to the owner's
 * onAdFinished.
 */
using FairyGUI;

namespace HitBall
{
	public class AD_VideoButtion : BaseComponent
	{
		AD_VideoDetectReady adReady;

		string adName;
		Callback<bool> onAdReady;
		Callback<bool> onAdFinished;
		Callback onClickPre;

		bool isAdPlay;

		public bool isReady { get { return adReady != null && adReady.isReady; } }

		public AD_VideoButtion(GObject obj, string adName, Callback<bool> onAdFinished = null, Callback<bool> onAdReady = null, Callback onClickPre = null)
		: base(obj)
		{
			if (string.IsNullOrEmpty(adName))
				adName = "";

			this.adName = adName;
			this.onAdFinished = onAdFinished;
			this.onAdReady = onAdReady;
			this.onClickPre = onClickPre;

			if (obj != null)
				obj.onClick.Set(onClickMe);

			// Hidden first because the detector checks in its own constructor and calls onReady
			// before AddComp returns, so that first report sets visibility while adReady is still
			// null and isReady reads false.
			SetVisible(false);

			adReady = AddComp(new AD_VideoDetectReady(adName, onReady));
		}

		public void AutoRefresh()
		{
			adReady.AutoRefresh();
		}

		public void SetTitle(string value)
		{
			if (obj != null) obj.text = value;
		}

		/// <summary>
		/// Called only when readiness flips. Exceptions from the owner's callback are logged and
		/// swallowed.
		/// </summary>
		void onReady(bool isAdReady)
		{
			try
			{
				SetVisible(isAdReady);
				if (onAdReady != null) onAdReady(isAdReady);

				if (isAdReady) GameTJ.VideoAD_Show(adName);
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.Log(e.Message);
			}
		}

		void onPlayed(bool isFinished)
		{
			// Results that arrive without a preceding click are ignored, since only onClickMe sets
			// isAdPlay.
			if (!isAdPlay) return;
			try
			{
				// Game speed is restored to normal on success and on failure alike.
				UnityEngine.Time.timeScale = 1;

				if (isFinished)
				{
					GameTJ.VideoAD_Success(adName);
					// 记录每天看视频的广告
					if (PlayerCashPoint.isEnabled) PlayerCashPoint.inst.videoNums++;
				}
				else GameTJ.VideoAD_Fail(adName);

				if (onAdFinished != null) onAdFinished(isFinished);
				isAdPlay = false;
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.Log(e.Message);
			}
		}

		public void onClickMe() 
		{
			if (onClickPre != null) onClickPre();

			// Set before playback so that onPlayed accepts the result. In test mode success is
			// reported at once and no ad is shown.
			isAdPlay = true;
			if (GameCtrl.isTestAd)
			{
				onPlayed(true);
			}
			else
			{
				try
				{
					UnityEngine.Debug.Log(string.Format("@@@@@@@@ VideoAD OpenAd {0}", adName));

					GameTJ.VideoAD_Play(adName);
					ADUtils.OpenAdVideo(adName, onPlayed);
				}
				catch (System.Exception e)
				{
					UnityEngine.Debug.Log(string.Format("@@@@@@@@ VideoAD OpenAd {0} : {1}", adName, e.Message));
				}
			}
		}

		public void ShowGreenEffect()
		{
			ShowEffect("Effect_greenButton");
		}

		public void ShowYellowEffect()
		{
			ShowEffect("Effect_yellowButton");
		}

		void ShowEffect(string effectName)
		{
			GameCtrl.inst.GetEffectPrefab(effectName, (prefab) =>
			{
				// The prefab arrives through a callback. It is scaled by 100 and wrapped into the
				// "effect" graph, replacing that graph's previous display object.
				var effect = UnityEngine.Object.Instantiate(prefab);
				effect.transform.localScale = UnityEngine.Vector3.one * 100;
				var eff = GetChild("effect").asGraph;
				eff.visible = false;
				eff.displayObject.Dispose(); // 必须先 Dispose
				eff.SetNativeObject(new GoWrapper(effect));
				eff.visible = true;
			});
		}
	}
}
