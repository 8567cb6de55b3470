/*
 * Quick-buy button for a tank drawn from a window of QUICK_BUY_TANK_LIMIT ids that ends at the
 * unlocked tank's unlock_buy_gold_level. refresh picks the id, prices it as buy_gold times the
 * tank's price rate, and sets the title and icon. checkEnabled reruns on PLAYER_INFO_UPDATED
 * against that cached price, and also enables the button while a free-trial gold ad is ready. A
 * click buys only when BuyTank.CheckCanGoldBuy passes, then refreshes.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace HitBall {
	public class MainUI_BtnBuyTank : BaseComponent {
		private GButton btn;

		public MainUI_BtnBuyTank(GObject obj) : base(obj) {
			btn = comp.asButton;
			btn.onClick.Set(onClickMe);
			AddEventListener("PLAYER_INFO_UPDATED", checkEnabled);

			refresh();
		}

		private void onClickMe() {
			if (BuyTank.CheckCanGoldBuy(price)) {
				BuyTank.GoldBuy(tankId, price, false);
				refresh();
			}

			PlayerGuide.CheckNextGuide(PlayerGuide.GUIDE_MAIN_MERGE_TANKS);
		}

		private void checkEnabled(object _data = null) {
			btn.enabled = !PlayerData.me.gold.LitterThan(price) || MainUI_FreeTrial.isAdFreeGoldReady;
		}

		private int tankId;
		private float priceRate = 1;
		private LargeNum price = new LargeNum(0);
		private float priceRateTotal = 1;

		private void refresh(object _data = null) {
			priceRate = BuyTank.GetPriceRate();
			DOTank doTank = DataConfig.GetTank(PlayerData.me.unlockTankId);
			int tankIdMax = doTank.unlock_buy_gold_level;
			// A max of 10 with a limit of 4 gives ids 7..10, and the lower bound is clamped to 1.
			int tankIdMin = tankIdMax - DataConfig.QUICK_BUY_TANK_LIMIT + 1;
			if (tankIdMin <= 0) {
				tankIdMin = 1;
			}
			if (tankIdMin > tankIdMax) {
				SetVisible(false);
				return;
			}

			tankId = getMostLikelyTank(tankIdMin, tankIdMax);
			tankId = checkCanMerge(tankId, tankIdMin, tankIdMax);

			doTank = DataConfig.GetTank(tankId);
			if (doTank == null) {
				SetVisible(false);
				return;
			}

			priceRateTotal = BuyTank.GetPriceRateOfTank(doTank, priceRate);
			price = new LargeNum(doTank.buy_gold).Multiply(priceRateTotal);
			btn.title = new LargeNum(price).ToShortString();
			btn.icon = HitBallUI.UI_ItemUrl(doTank.icon);
			checkEnabled();
		}

		private int getMostLikelyTank(int tankIdMin, int tankIdMax) {
			if (tankIdMax > tankIdMin) {
				//先得到最可能购买的
				for (int i = tankIdMin; i < tankIdMax; ++i) {
					DOTank cur = DataConfig.GetTank(i);
					DOTank next = DataConfig.GetTank(i + 1);
					if (cur == null || next == null) {
						return tankIdMin;
					}
					float priceRateCur = BuyTank.GetPriceRateOfTank(cur, priceRate);
					float priceRateNext = BuyTank.GetPriceRateOfTank(next, priceRate);
					// Walking upward, the first tank costing under half of the next one's price is
					// chosen, as with 100 against 250 (half is 125); if none qualifies, the top id
					// wins.
					if (new LargeNum(cur.buy_gold).Multiply(priceRateCur).LitterThan(new LargeNum(next.buy_gold).Multiply(priceRateNext * 0.5f))) {
						return cur.id;
					}
					if (next.id == tankIdMax) {
						return next.id;
					}
				}
			}

			return tankIdMin;
		}

		private int checkCanMerge(int tankId, int tankIdMin, int tankIdMax) {
			MainUI_PlacePlanes planes = MainUI.inst.place.planes;
			MainUI_PlaceTanks tanks = MainUI.inst.place.tanks;
			int tankCount = tanks.GetTankCount();
			// A different id is substituted only when the field is nearly full, meaning the tank
			// count + 1 is not below the plane count.
			if (tankCount + 1 < planes.GetPlaneCount()) {
				return tankId;
			}

			SortedSet<int> tankIds = tanks.GetTankIds();
			// The set holds distinct ids, so a count below tankCount means two equal tanks already
			// exist and can merge.
			if (tankIds.Count < tankCount) {
				return tankId;
			}

			if (tankIds.Contains(tankId)) {
				return tankId;
			}

			List<int> canMerge = new List<int>();
			foreach (int id in tankIds) {
				if (id >= tankIdMin && id <= tankIdMax) {
					canMerge.Add(id);
				}
			}
			if (canMerge.Count <= 0) {
				return tankId;
			}

			return canMerge[Random.Range(0, canMerge.Count)];
		}

		private int getRandomTank_Ver0(int tankIdMin, int tankIdMax) {
			return Random.Range(tankIdMin, tankIdMax + 1);
		}
	}
}
