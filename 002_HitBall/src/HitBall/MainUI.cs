/*
 * Main screen hub. The constructor disposes any previous instance, sets inst and requests the UI.
 * onUIComlete builds the child components, subscribes to level-up, tank-unlock and app focus
 * events, and records first-login statistics. Two start-game buttons are created, but only the one
 * matching PlayerCashPoint.isEnabled is shown, and ResetCashPointEnable swaps them when that flag
 * changes. After PlayerCashPoint.CheckForInit calls back, the guide component is added and the
 * offline gold check and the sign-in window are scheduled, offline gold first. Offline gold is
 * computed from tiered DOOfflineReward rows and is either added directly or shown in
 * OfflineRewardWin.
 */
using System;
using FairyGUI;
using HitBall.Msg;
using UnityEngine;
using Random = UnityEngine.Random;

namespace HitBall {
	public class MainUI : BaseSprite {
		public static MainUI inst { get; private set; }
		private PlayerInfos playerInfos;

		public MainUI_BtnsLeft leftBtns { get; private set; }
		public MainUI_BtnsRightTop rightBtns { get; private set; }
		public MainUI_BtnStartGame startGames { get; private set; }
		public MainUI_BtnStartGame startGamesOld { get; private set; }
		public MainUI_BtnStartGame startGamesCashPoint { get; private set; }
		public MainUI_Place place { get; private set; }
		public MainUI_TankInShow tankShow { get; private set; }
		public MainUI_TankSell sell { get; private set; }
		public MainUI_BtnBuyTank buyTank { get; private set; }

		public MainUI() {
			// Closing before assigning inst keeps at most one MainUI alive; inst is set before the
			// UI is ready, so the child properties stay null until onUIComlete runs.
			Close();

			inst = this;
			createUIAsync("HitBall", "MainUI", onUIComlete, false);
		}

		public static void Close() {
			if (inst != null) {
				inst.Dispose();
				inst = null;
			}
		}

		public void onUIComlete() {
			Physics.gravity = new Vector3(0, -9.8f, 0);

			AddComp(new MainUI_FreeTrial());

			this.leftBtns = AddComp(new MainUI_BtnsLeft(GetChild("left")));
			this.rightBtns = AddComp(new MainUI_BtnsRightTop(GetChild("btnsRightTop")));
			this.startGamesCashPoint = AddComp(new MainUI_BtnStartGameCashPoint(GetChild("btnStartGameCashPoint")));
			this.startGamesOld = AddComp(new MainUI_BtnStartGame(GetChild("btnStartGame")));
			this.startGames = PlayerCashPoint.isEnabled ? this.startGamesCashPoint : this.startGamesOld;
			this.startGames.SetVisible(true);
			this.tankShow = AddComp(new MainUI_TankInShow(GetChild("show")));
			this.sell = AddComp(new MainUI_TankSell(GetChild("sell"), false));
			MainUI_TankSell sellEffect = AddComp(new MainUI_TankSell(GetChild("sellEffect"), true));
			this.place = AddComp(new MainUI_Place(GetChild("place"), sell, sellEffect));
			AddComp(new PlayerInfos(view));
			AddComp(new MainUI_BtnBuffZengYi(GetChild("btnSpeed")));
			this.buyTank = AddComp(new MainUI_BtnBuyTank(GetChild("buyTank")));
			GetChild("btnHome").onClick.Set(onClickHome);
			GetChild("btnSet").onClick.Set(() => { new SettingWin(); });
			AddComp(new MainUI_BtnShop(GetChild("btnShop")));
			AddComp(new MainUI_AirDrop(GetChild("uav")));
			AddComp(new MainUI__BtnLJSSJ(GetChild("btnLJSSJ")));
			AddComp(new MainUI__Hongbao(view));

			AddEventListener("PLAYER_UNLOCK_TANK", onUnlockTank);
			AddEventListener("PLAYER_LEVEL_UP", onLevelUp);
			AddEventListener("GET_FOCUS", onAppGetFocus);
			AddEventListener("LOSS_FOCUS", onAppLossFocus);

			PlayerCashPoint.CheckForInit((bool b) => {
				AddComp(new MainUI_Guide(this));
				doOnce(0.1f, dealOfflineGold);
				doOnce(0.2f, autoShowSignWin);
			});
			
			string first_login_str = GameData.GetString("first_login_date", "");
			DateTime today = DateTime.Today;
			if (string.IsNullOrEmpty(first_login_str)) {
				GameData.SetString("first_login_date", today.ToString());
			}
			else {
				DateTime first_login;
				if (DateTime.TryParse(first_login_str, out first_login)) {
					// Counts whole days since the first login, truncated. Day 3 and day 7 each
					// fire their event at most once thanks to their GameData flags, and a launch
					// on any other day fires nothing.
					long days = (long)(today - first_login).TotalDays;
					if (days == 3) {
						if (!GameData.GetBool("3rd_login")) {
							GameTJ.CustomEvent("3rd_login");
							GameData.SetBool("3rd_login", true);
						}
					} else if (days == 7) {
						if (!GameData.GetBool("7th_login")) {
							GameTJ.CustomEvent("7th_login");
							GameData.SetBool("7th_login", true);
						}
					}
				}
			}

			UnityEngine.Debug.unityLogger.logEnabled = GameCtrl.isTestEnabled;
		}

		public void ResetCashPointEnable() {
			MainUI_BtnStartGame target = PlayerCashPoint.isEnabled ? this.startGamesCashPoint : this.startGamesOld;
			// Visibility is swapped only when the target button changes, so repeated calls leave
			// the shown button alone.
			if (target != this.startGames) {
				this.startGames.SetVisible(false);
				this.startGames = target;
				this.startGames.SetVisible(true);
			}
			MainUI_BtnCashPoint.inst.refresh(null);
			MainUI_HwBtnHongbaoBalance.inst.refresh(null);
			GuideUI_Main_StartGame.inst?.Refresh();

			if (PlayerCashPoint.isEnabled && !GameCtrl.isShowingLayerGuide) {
				PlayerGuide.CheckNextGuide(PlayerGuide.GUIDE_MAIN_START_ENDLESS_GAME);
			}
		}

		private void autoShowSignWin(object o = null) {
			
			if (!SignWin.showed && !PlayerSignIn.inst.signedToday && !GameCtrl.isShowingLayerGuide) {
				new SignWin();
			}
		}

		private void onClickHome() {
		}

		private void onUnlockTank(object o) {
			GameTJ.UnlockTank(PlayerData.me.unlockTankId);
			new NewTankWin();
			PlayerTask.AddAmount("unlockTankLevel", 1);
		}

		private void onLevelUp(object o = null) {
			leftBtns.showButtonsOnLevelUp();
			rightBtns.showButtonsOnLevelUp();
			startGames.showButtonsOnLevelUp();

			new LevelUpWin();
		}

		private void onAppLossFocus(object o = null) {
			PlayerData.me.haveGetOnlineTimeOnStart = false;
		}

		private void onAppGetFocus(object o = null) {
			// Regaining focus re-runs the offline gold check after 0.2 seconds.
			doOnce(0.2f, dealOfflineGold);
		}

		private void dealOfflineGold(object o = null) {
			DateTime lastTime = PlayerData.me.getLastOnlineTime();
			TimeSpan timeOffline = DateTime.Now - lastTime;
			// The first 10 seconds away earn nothing, and a shorter gap returns early.
			double seconds = timeOffline.TotalSeconds - 10;
			if (seconds <= 0) {
				return;
			}
			double hours = seconds / 3600d;

			//得到挂机时间范围，计算系数
			LargeNum gold3600 = PlayerData.me.GetAllTankBaseOutput().Multiply(3600ul);
			double rate = 0;
			// Each tier adds the part of the offline hours that falls inside [min_time, max_time],
			// times its revenue_multiple. With tiers of 0-2 h at x1 and 2-8 h at x0.5, 5 h gives
			// 2*1 + 3*0.5 = 3.5.
			for (int i = 1; i <= DataConfig.OFFLINE_REWARD_COUNT; ++i) {
				DOOfflineReward info = DataConfig.GetOfflineReward(i);
				if (info != null && hours >= info.min_time) {
					double hourLast = hours < info.max_time ? hours : info.max_time;
					double hourGet = hourLast - info.min_time;
					rate += hourGet * info.revenue_multiple;
				}
			}

			// The final amount is the 3600-scaled base output times that rate.
			LargeNum gold = new LargeNum(gold3600).Multiply(rate);
			// Under 600 counted seconds, or while a layer guide is showing, the gold is added
			// directly instead of opening the reward window.
			if (seconds < 600 || GameCtrl.isShowingLayerGuide) {
				PlayerData.me.AddGold(gold);
			} else {
				new OfflineRewardWin(gold);
			}
		}
	}
}
