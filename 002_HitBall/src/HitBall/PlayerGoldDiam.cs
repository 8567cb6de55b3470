/*
 * Shows the player's gold and diamond labels and animates rewards arriving in them. showEffect
 * spawns a burst effect over a label's icon and calls back after a fixed delay. fly makes 30
 * copies of a source loader burst outward, then shrink and fly into the target icon, and calls
 * back after a fixed total time. Every tween it starts is recorded in tweeners and removed on
 * completion, so Dispose can kill those still running.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using FairyGUI;

namespace HitBall
{
	public class PlayerGoldDiam : BaseComponent
	{
		GLabel coin;
		GLabel diam;

		/// <summary>
		/// Running tweens from fly; onTweenDone removes each on completion and killAllTweeners
		/// empties it on Dispose.
		/// </summary>
		List<GTweener> tweeners = new List<GTweener>();

		public PlayerGoldDiam(GObject obj, bool showDiamond = false, bool showGold = false) : base(obj)
		{
			coin = GetChild("coin").asLabel;
			diam = GetChild("diam").asLabel;

			SetPlayerInfos();
			SetShow(showDiamond, showGold);
		}

		public void SetPlayerInfos()
		{
			PlayerData p = PlayerData.me;
			coin.title = p.gold.ToShortString();
			diam.title = p.diamond.ToShortString();
		}

		public void SetDiamond(LargeNum num)
		{
			diam.title = num.ToShortString();
		}

		public void SetGold(LargeNum num)
		{
			coin.title = num.ToShortString();
		}

		public void SetShow(bool showDiamond, bool showGold)
		{
			diam.visible = showDiamond;
			coin.visible = showGold;

			// The whole component hides when both labels are hidden.
			SetVisible(diam.visible || coin.visible);
		}

		public void ShowEffectDiamond(Callback callback = null)
		{
			GameCtrl.PlayShortSound("Sound_diamondUp");
			showEffect(diam.GetChild("icon"), "Effect_currencyUp_1", callback);
		}


		public void ShowEffectGold(Callback callback = null)
		{
			GameCtrl.PlayShortSound("Sound_goldUp");
			showEffect(coin.GetChild("icon"), "Effect_currencyUp", callback);
		}


		void showEffect(GObject icon, string effectPath, Callback callback = null)
		{
			GGraph effectGO = new GGraph();
			comp.AddChild(effectGO);
			effectGO.size = Vector2.zero;
			effectGO.SetPivot(0.5f, 0.5f);
			// Maps the icon's center through global space into this component's local space; the
			// graph has zero size and a centered pivot, so the effect sits on that point.
			effectGO.xy = effectGO.parent.GlobalToLocal(icon.parent.LocalToGlobal(icon.xy + icon.size / 2));

			GameCtrl.inst.GetEffectPrefab(effectPath, prefab =>
			{
				GameObject go = GameObject.Instantiate(prefab);
				go.transform.localPosition = new Vector3(0, 0, 1000);
				go.transform.localScale = Vector3.one * 120;
				effectGO.displayObject.Dispose();
				effectGO.SetNativeObject(new GoWrapper(go));
			});

			// The callback runs after 0.5 whether or not the effect prefab has loaded by then.
			doOnce(0.5f, (o) =>
			{
				if(callback != null)
					callback();
			});
		}


		#region 飞金币钻石

		public void flyDiamond(GLoader objFly, Callback callback = null)
		{
			fly(objFly, diam.GetChild("icon"), callback);
		}

		public void flyGold(GLoader objFly, Callback callback = null)
		{
			fly(objFly, coin.GetChild("icon"), callback);
		}


		void fly(GLoader objFly, GObject objFlyTo, Callback callback = null)
		{
			// Ratio of the target's displayed size to the flying size; a target 40 wide at scale 1
			// and a source 80 wide give 0.5.
			Vector2 endScale = new Vector2(objFlyTo.width * objFlyTo.scaleX / objFly.width, objFlyTo.height * objFlyTo.scaleY / objFly.height);
			// The target position, in the flying object's parent space, where the copies are
			// added.
			Vector2 endPos = objFly.parent.GlobalToLocal(objFlyTo.parent.LocalToGlobal(objFlyTo.xy));

			int coinCount = 30;
			int burstRadiusMax = 200;
			float durationSpark = 0.35f;
			float durationFly = 0.65f;

			float distance = Vector2.Distance(objFly.xy, endPos);
			// Roughly the largest distance a copy can sit from the target after its burst; it
			// scales each copy's flight time.
			float distanceMax = distance + burstRadiusMax;

			for (int i = 0; i < coinCount; i++)
			{
				GLoader load = new GLoader();
				objFly.parent.AddChild(load);
				load.size = objFly.size;
				load.xy = objFly.xy;
				load.scale = objFly.scale;
				load.url = objFly.url;

				// Integer Random.Range excludes its max, so with 200 the radius falls in 66..199,
				// and offsetX in -r..r-1.
				int burstRadius = UnityEngine.Random.Range(burstRadiusMax / 3, burstRadiusMax);
				int offsetX = UnityEngine.Random.Range(-burstRadius, burstRadius);
				// Puts the burst point on a circle of radius burstRadius.
				int offsetY = UnityEngine.Mathf.CeilToInt(UnityEngine.Mathf.Sqrt(burstRadius * burstRadius - offsetX * offsetX));
				// Indices 1 and 3 of every four flip the burst to negative y, so half the copies
				// go each way.
				if (i % 4 == 1 || i % 4 == 3)
				{
					offsetY = -offsetY;
				}

				Vector2 movingRange = new Vector2(offsetX, offsetY);

				tweeners.Add(load.TweenMove(load.xy + movingRange, durationSpark).SetEase(EaseType.QuadOut)
					.OnComplete(delegate (GTweener tw)
				{
					onTweenDone(tw);

					GLoader loader = tw.target as GLoader;

					float distanceNow = Vector2.Distance(loader.xy, endPos);
					// A copy at distanceMax flies for 0.65; at 0.8 of it the factor is 1 - 0.2 ×
					// 1.5 = 0.7, giving 0.455, so nearer copies arrive sooner.
					float durationNow = durationFly * (1f + (distanceNow / distanceMax - 1) * 1.5f);

					tweeners.Add(loader.TweenScale(endScale, durationNow).SetEase(EaseType.QuadIn)
						.OnComplete(onTweenDone));
					tweeners.Add(loader.TweenMove(endPos, durationNow).SetEase(EaseType.QuadIn).OnComplete(delegate (GTweener tw2)
					{
						onTweenDone(tw2);

						GLoader loader2 = tw2.target as GLoader;
						loader2.visible = false;
						// Each copy is disposed when it reaches the target, with one sound per
						// copy.
						loader2.Dispose();

						GameCtrl.PlayShortSound("Sound_flyGoldOrDiamond");
					}));
				}));
			}
			// The source is hidden because the copies stand in for it; fly does not show it again.
			objFly.visible = false;

			// The callback runs after 0.35 + 0.65 = 1.0, set by time rather than by the last tween
			// ending.
			doOnce(durationSpark + durationFly, callback);
		}

		void fly_v0(GLoader objFly, GObject objFlyTo, Callback callback = null)
		{
			int coinCount = 10;
			for (int i = 0; i < coinCount; i++)
			{
				const float flyDuration = 0.3f;

				GLoader load = new GLoader();
				objFly.parent.AddChild(load);

				load.size = objFly.size;
				load.xy = objFly.xy;
				load.scale = objFly.scale;
				load.visible = true;
				load.url = objFly.url;
				Vector2 endScale = new Vector2(objFlyTo.width / objFly.width, objFlyTo.height / objFly.height);
				Vector2 endPos = load.parent.GlobalToLocal(objFlyTo.parent.LocalToGlobal(objFlyTo.xy));

				float delayed = 0.1f * (i + 1);


				if (i + 1 == coinCount)
				{
					doOnce(delayed, o =>
					{
						GameCtrl.PlayShortSound("Sound_flyGoldOrDiamond");
						load.TweenScale(endScale, flyDuration).SetEase(EaseType.Linear);
						load.TweenMove(endPos, flyDuration).SetEase(EaseType.Linear)
							.OnComplete(t =>
							{
								(t.target as GObject).Dispose();
								callback?.Invoke();
							});
					});
				}
				else
				{
					doOnce(delayed, o =>
					{
						GameCtrl.PlayShortSound("Sound_flyGoldOrDiamond");
						load.TweenScale(endScale, flyDuration).SetEase(EaseType.Linear);
						load.TweenMove(endPos, flyDuration).SetEase(EaseType.Linear).OnComplete(t =>
						{
							(t.target as GObject).Dispose();
						});
					});
				}


			}

		}
		#endregion


		public override void Dispose()
		{
			// Kill(false) does not run completion callbacks, so onTweenDone cannot change the list
			// during the loop.
			killAllTweeners();
			base.Dispose();
		}

		void killAllTweeners()
		{
			foreach (GTweener tw in tweeners)
			{
				tw.Kill(false);
			}
			tweeners.Clear();
		}

		void onTweenDone(GTweener tw)
		{
			tweeners.Remove(tw);
		}
	}
}
