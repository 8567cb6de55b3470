/*
 * Announces a newly unlocked tank. After the UI loads it closes two ad panels, dispatches
 * GUIDE_DONE and shows the highest unlocked tank's icon, name, power and diamond reward. A tank
 * with a reward makes OK fly the diamonds and award them before closing. When cash points are
 * enabled, a red-packet window may open first, and the ad panel waits for its callback.
 */
using System;

using UnityEngine;
using FairyGUI;
using DG.Tweening;

namespace HitBall
{
	public class NewTankWin : BaseWindow
	{
		AD_LoadMsg adYuans;

		uint diamondCount;

		GButton btnOK;
		PlayerGoldDiam goldDiam;

		public NewTankWin()
		{
			createUI("HitBall", "NewTankWinUI", onUIComlete);
		}

		public void onUIComlete()
		{
			ADUtils.CloseAd("load_msg");
			ADUtils.CloseAd("tx_msg");

			EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);

			GameCtrl.PlayShortSound("Sound_inform");

			btnOK = GetChild("btnOK").asButton;

			DOTank tank = DataConfig.GetTank(PlayerData.me.unlockTankId);
			// With no config for the unlocked id, the window closes before anything else is shown.
			if (tank == null)
			{
				Close();
				return;
			}

			goldDiam = this.AddComp<PlayerGoldDiam>(new PlayerGoldDiam(GetChild(mainView, "gold_diam")));
			// Values of zero or below take the "no diamonds" branch, so the uint cast only matters
			// for positive rewards.
			diamondCount = (uint)tank.freeDiamond_newTank;

			GetChild("tank").asLoader.url = HitBallUI.UI_ItemUrl(tank.icon);
			GetChild("name").text = tank.name;
			GetChild("diam").asLabel.title = "x" + LargeNum.ToShortString(diamondCount);
			GetChild("power").asProgress.value = DataConfig.GetTankPower(tank.id);

			if (tank.freeDiamond_newTank <= 0)
			{
				view.GetController("haveDiam").selectedIndex = 0;
				btnOK.onClick.Set(onClose);
				goldDiam.SetShow(false, false);
			}
			else
			{
				view.GetController("haveDiam").selectedIndex = 1;
				btnOK.onClick.Set(flyDiamond);
				goldDiam.SetShow(true, false);
			}

			bool adOpened = false;
			if (PlayerCashPoint.isEnabled)
			{
				if (PlayerCashPoint.inst.CanGetTankHongbao(PlayerData.me.unlockTankId))
				{
					float payRed = PlayerCashPoint.inst.cashOfUnlockTank.GetNext();
					if (payRed > 0f)
					{
						// Tank id 2 gets the free variant of the red-packet window; every other
						// eligible id gets the standard one.
						if (PlayerData.me.unlockTankId == 2)
						{
							HongbaoUnlockTankFreeWin.Show(payRed, (a) => { showAd(); });
						}
						else
						{
							HongbaoUnlockTankWin.Show(payRed, (a) => { showAd(); });
						}
						adOpened = true;
					}
				}

				if (PlayerData.me.unlockTankId == 5)
					HongbaoData.SendReachGoalEventRequest(null);
			}

			// The ad panel opens here only when no red-packet window was shown; otherwise that
			// window's callback calls showAd.
			if (!adOpened)
				showAd();
		}

		void showAd()
		{
			adYuans = AddComp<AD_LoadMsg>(new AD_LoadMsg(GetChild(mainView, "ad"), true, "load_msg"));

			btnOK.visible = false;
			// OK is hidden for 2 after the ad panel appears, so the window cannot be dismissed at
			// once.
			doOnce(2, () => { btnOK.visible = true; });
		}

		void onClose()
		{
			Close();

			// adYuans is still null when showAd has not run, for example while a red-packet window
			// is open.
			adYuans?.CloseAD();

			PlayerGuide.CheckNextGuide(PlayerGuide.GUIDE_MAIN_SELL_TANK);
		}

		void flyDiamond()
		{
			btnOK.visible = false;

			GLoader objFly = GetChild("diam/icon").asLoader;
			goldDiam.flyDiamond(objFly, () =>
			{
				goldDiam.ShowEffectDiamond(onClose);
			});

			// The diamonds are added as soon as the flight starts, not when the animation ends.
			PlayerData.me.AddDiamond(diamondCount);
		}
	}
}
