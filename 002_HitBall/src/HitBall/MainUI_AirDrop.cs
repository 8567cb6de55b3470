/*
 * Drone button that periodically flies back and forth across its parent and opens AirDropWin when
 * clicked. getNextAppear hides it. Once the player meets AIRDROP_NEED_LEVEL and a DOAirDropTime
 * row exists for appearedCount, it ticks CheckForAppear once a second until the wait has passed.
 * doAppear then requires a ready video ad, and otherwise starts a new wait. isAppear and
 * appearedCount are static, so a recreated component resumes a visible flight and keeps its place
 * in the schedule.
 */
using System;
using FairyGUI;
using UnityEngine;

namespace HitBall {
	public class MainUI_AirDrop : BaseComponent {
		private AD_VideoDetectReady adAirDrop;
		public static bool isAppear;
		private static int appearedCount;

		private static float secondsNextAppear;
		private static float secondsPassed;

		private Vector2 initPos;
		private GTweener tweener;
		private int tripIndex;
		private float tripTimeEach = 5;
		private float tripCount = 4;

		public MainUI_AirDrop(GObject obj) : base(obj) {
			initPos = obj.xy;
			loadUAV_2D();
			GetChild("btn").onClick.Set(onClick);

			adAirDrop = AddComp(new AD_VideoDetectReady("buff_mfzs"));
			adAirDrop.AutoRefresh();
			AddEventListener("PLAYER_LEVEL_UP", onLevelUp);


			if (isAppear) {
				doAppear();
			} else {
				getNextAppear();
			}
		}

		private void onLevelUp(object o = null) {
			// Only the level-up that lands exactly on AIRDROP_NEED_LEVEL triggers an immediate
			// appearance.
			if (PlayerData.me.level == DataConfig.AIRDROP_NEED_LEVEL) {
				doAppear();
			}
		}

		private void onClick() {
			new AirDropWin();

			GameTJ.CustomEvent("tap_buff");
			appearedCount++;
			getNextAppear();
		}

		private void getNextAppear(bool isAppearAgain = false) {
			doDisappear();
			if (PlayerData.me.level < DataConfig.AIRDROP_NEED_LEVEL) {
				return;
			}
			DOAirDropTime dataNext = DataConfig.GetAirDropTime(appearedCount);
			if (dataNext == null) {
				return;
			}

			// appear_again is used after a flight ends without a click, and appear_interval after
			// a click or a failed ad check.
			secondsNextAppear = isAppearAgain ? dataNext.appear_again : dataNext.appear_interval;
			secondsPassed = 0;
			doLoop(1, CheckForAppear);
		}

		public void CheckForAppear(object o = null) {
			// With a wait of 30, secondsPassed reaches 30 on the 30th tick and the drone appears
			// on the 31st.
			if (secondsPassed >= secondsNextAppear) {
				doAppear();
			} else {
				secondsPassed++;
			}
		}

		private void doDisappear() {
			obj.xy = initPos;
			tweener?.Kill(false);
			tweener = null;
			SetVisible(false);
			isAppear = false;

			GameCtrl.StopMusic("Sound_wurenji");
		}

		private void doAppear() {
			// The loop timer is cleared first so it stops calling doAppear.
			clearTimer(CheckForAppear);

			if (!adAirDrop.isReady) {
				getNextAppear();
				return;
			}
			obj.xy = initPos;
			SetVisible(true);
			isAppear = true;
			tripIndex = 0;
			fly();

			GameCtrl.PlayMusic("Sound_wurenji");
		}

		private void fly() {
			if (tripIndex >= tripCount) {
				tweener = obj.TweenMoveX(initPos.x, 0.2f).OnComplete(() => {
					tweener = null;
					getNextAppear(true);
				});
				return;
			}

			// Even trips go to the right edge and odd trips back to x = 0. With 4 trips of 5
			// seconds, the flight lasts 20 seconds before a 0.2-second return to the start.
			var x = tripIndex % 2 == 0 ? obj.parent.width - obj.width : 0;
			tweener = obj.TweenMoveX(x, tripTimeEach).SetEase(EaseType.Linear).OnComplete(
				() => {
					tripIndex++;
					fly();
				});
		}

		private void loadUAV() {
			GGraph uav = GetChild("UAV").asGraph;
			var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("hitball/AirDrop"));
			go.transform.localPosition = new Vector3(0, 0, 200);
			go.transform.localScale = Vector3.one * 160;
			go.transform.localRotation = Quaternion.identity;
			go.AddComponent<AirDropFly>();
			uav.displayObject.Dispose();
			uav.SetNativeObject(new GoWrapper(go));
		}
		
		private void loadUAV_2D() {
			GGraph uav = GetChild("UAV").asGraph;
			GameCtrl.inst.GetEffectPrefab("AirDrop2D", (GameObject prefab) => {
				var go = UnityEngine.Object.Instantiate(prefab);
				go.transform.localPosition = new Vector3(0, 10, 200);
				go.transform.localScale = Vector3.one * 30;
				go.transform.localRotation = Quaternion.identity;
				uav.displayObject.Dispose();
				uav.SetNativeObject(new GoWrapper(go));
			});
		}

		public override void Dispose() {
			base.Dispose();
			tweener?.Kill(false);
			tweener = null;
		}
	}
}
