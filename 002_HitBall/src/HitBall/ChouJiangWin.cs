/*
 * Runs the lottery wheel. A spin comes from the diamond button, a finished video ad or the Go
 * button. It picks a weighted prize, rotates the center for 3 seconds, charges or records the
 * spin, then grants the prize in a congratulation window whose close resets the wheel. refresh
 * runs every second and on PLAYER_INFO_UPDATED.
 */
using FairyGUI;

namespace HitBall
{
	public class ChouJiangWin : BaseWindow
	{
		AD_VideoButtion ad;

		bool isChouJiang;

		GObject resetTime;
		GObject freeCount;
		GObject center;
		GButton btnGo;
		GButton btnBuy;
        Controller ctrlIsChoujiang;

		GTweener tweener;

		bool changedToMainScene = true;

		public ChouJiangWin(bool changedToMainScene = false)
		{
			this.changedToMainScene = changedToMainScene;
			createUI("HitBall", "ChouJiangWinUI", onUIComlete, true);
		}

		public void onUIComlete()
		{
			GetChild(mainView, "btnBack").onClick.Set(onClickBack);

			ctrlIsChoujiang = view.GetController("isChoujiang");

			center = GetChild("zhuanpan/center");
			resetTime = GetChild("resetTime");
			freeCount = GetChild("freeCount");
			btnGo = GetChild("btnGo").asButton;
			btnBuy = GetChild("btnBuy").asButton;

			GetChild("btnHelp").onClick.Set(() =>
			{
				new ChouJiangHelpWin();
			});
			btnGo.onClick.Set(onClickGo);
			btnBuy.onClick.Set(onClickBuy);

			AddEventListener("PLAYER_INFO_UPDATED", refresh);

			ad = AddComp(new AD_VideoButtion(GetChild("btnPlay"), "rotary_mfzs", onAdPlayed));

			ad.AutoRefresh();

			doLoopBegin(1, refresh, null);
		}

		void onClickBack()
		{
			// A running spin is stopped without being run to its end before the window closes.
			tweener?.Kill(false);
			tweener = null;

			Close();

			if (changedToMainScene)
			{
				BattleUI.Close();
				GameCtrl.GoMainScene(null);
			}
		}

		void refresh(object o = null)
		{
			freeCount.text = "";
			resetTime.text = "";

			btnGo.visible = false;
			btnBuy.visible = true;
			btnBuy.title = "" + PlayerChouJiang.PRICE_DIAMOND;

			// Buying needs at least PRICE_DIAMOND diamonds.
			btnBuy.enabled = !PlayerData.me.diamond.LitterThan(PlayerChouJiang.PRICE_DIAMOND);

			ctrlIsChoujiang.selectedIndex = isChouJiang ? 1 : 0;
		}

		int randomItemId()
		{
			// Cumulative weights out of 100: item 6 gets 1%, item 4 2%, item 1 2%, item 2 30%,
			// item 5 30% and item 3 35%. For example, rnd 4.2 passes 1 and 3 and is below 5, so it
			// gives item 1.
			float rnd = UnityEngine.Random.Range(0f, 100f);
			float rate = 1u; if (rnd < rate) return 6;
			rate += 2; if (rnd < rate) return 4;
			rate += 2; if (rnd < rate) return 1;
			rate += 30; if (rnd < rate) return 2;
			rate += 30; if (rnd < rate) return 5;
			rate += 35; return 3;
		}

		void onClickBuy()
		{
			doGo(() =>
			{
				// Diamonds are charged only when the spin finishes.
				PlayerData.me.DelDiamond(PlayerChouJiang.PRICE_DIAMOND);
				PlayerChouJiang.inst.DoChouJiang();
			});
		}

		void onClickGo()
		{
			doGo(() =>
			{
				PlayerChouJiang.inst.DoChouJiang();
			});
		}

		void onAdPlayed(bool isFinished)
		{
			if (!isFinished) return;

			// Only a fully watched ad adds a spin, which then runs as a free spin.
			PlayerChouJiang.inst.DoAddTimeFromPlayAd();
			onClickGo();
		}

		void doGo(Callback onTurnDone)
		{
			isChouJiang = true;
			refresh();

			int duration = 3;
			int max = 6;	// 抽奖项目
			float oneItemRotate = 360.0f / max;
			int rotate360 = 360 * 10;

			int itemId = randomItemId();
			if (itemId == 3 && !PlayerGuide.inst.isGuideDone(PlayerGuide.GUIDE_MAIN_MERGE_TANKS))	// 新手引导：获得2级坦克,先转不到
				itemId = 5;

			// Items sit backward around the wheel, 60 degrees apart. Item 2 gives done 5 and a
			// target of 3600 + 300 = 3900 degrees; item 6 gives 3660.
			int done = max - itemId + 1;		// 剩下的项目
			float rotateTo = rotate360 + oneItemRotate * done;

			// 转盘声音
			GameCtrl.PlayShortSound("Sound_choujiang");
			tweener = center.TweenRotate(rotateTo, duration).OnComplete(() =>
			{
				tweener = null;
				// The spin is charged or recorded before the prize is granted.
				onTurnDone?.Invoke();

				switch (itemId)
				{
					case 1:
						getDiamond();
						break;
					case 2:
						getShouYi();
						break;
					case 3:
						getTank();
						break;
					case 4:
						get24Hour();
						break;
					case 5:
						getZengYi();
						break;
					case 6:
						get48Hour();
						break;
				}
			});
		}
		/// <summary>
		/// The parameters match the congratulation callback and are ignored. The method ends the
		/// spin and sets the wheel back to 0, so the next target angle counts from there.
		/// </summary>
		void reset(CongratulationItemType itemType = CongratulationItemType.DIAMOND, ulong amount = 0)
		{
			isChouJiang = false;
			refresh();

			center.rotation = 0;
		}

		void getDiamond()
		{
			ulong amount = 100;
			new CongratulationWin(CongratulationItemType.DIAMOND, amount, reset);
			PlayerData.me.AddDiamond(amount);
		}

		void getShouYi()
		{
			ulong amount = 5;
			new CongratulationWin(CongratulationItemType.ITEM_SHOUYI, amount, reset);
			ItemBuffShouYi.inst.actived = true;
		}

		void getZengYi()
		{
			ulong amount = 2;
			new CongratulationWin(CongratulationItemType.ITEM_ZENGYI, amount, reset);
			ItemBuffZengYi.inst.actived = true;
		}

		void get24Hour()
		{
			ulong amount = PlayerData.me.CalcTimeItemGold(2);
			new CongratulationWin(CongratulationItemType.GOLD, amount, reset);
			PlayerData.me.AddGold(amount);
		}

		void get48Hour()
		{
			ulong amount = PlayerData.me.CalcTimeItemGold(3);
			new CongratulationWin(CongratulationItemType.GOLD, amount, reset);
			PlayerData.me.AddGold(amount);
		}

		void getTank()
		{
			ulong amount = 4;
			// Four tanks are added, each one level above the random-tank level for the player's
			// unlocked tank.
			int level = DataConfig.GetRandomTank(PlayerData.me.unlockTankId).randomTank_level_1 + 1;
			DataConfig.GetTank(level);
			new CongratulationWin(CongratulationItemType.TANK, amount, reset);
			for (uint i = 0; i < amount; ++i)
			{
				PlayerData.me.AddTank(level, TankState.GoldBoxed, true);
			}
		}
	}
}	
