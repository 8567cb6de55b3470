/*
 * Shows one pooled row per tank and rebuilds every row's TankInfo whenever tanks, buff prices,
 * player info or ad readiness change. The row count is fixed from the last tank. Which currency a
 * tank costs, if any, comes from the currently unlocked tank's gold and diamond unlock levels, and
 * gold prices are scaled by BuyTank's rate. The row for the video-free tank also gets a play
 * button; a finished ad adds that tank. On creation, the rows and the free-gold panel slide in
 * just as they do in the items shop.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace HitBall
{
	class TankInfo
	{
		public int id;
		public string name;
		public string urlIcon;
		public LargeNum buyGold;
		public ulong buyDiamond;
		public bool buyUseGold;
		public bool buyUseDiamond;
		public bool mustPlay;
		/// <summary>
		/// Multiplier already applied to the tank's base gold price in buyGold.
		/// </summary>
		public float priceRateTotal;
	}

	public class ShopTanks : BaseComponent
	{
		AD_VideoButtion adBuyTank;

		private GObject freeGold;
		GList list;

		List<TankInfo> infos = new List<TankInfo>();
		float priceRate = 1f;
		List<GObject> listItems = new List<GObject>();

		List<GObject> anims = new List<GObject>();
		List<GTweener> tweeners = new List<GTweener>();

		float startX;

		bool isFlyAnimStarted = false;
		const float durationMove = 0.3f;

		int indexShowing;
		bool isFreeGoldAnimPlayed = false;

		bool showFlyAnim = true;

		public ShopTanks (GObject obj) : base (obj)
		{
			freeGold = GetChild ("free");
			freeGold.visible = false;

			list = GetChild ("list").asList;
			list.height = obj.height;
			initList ();

			AddComp<ShopFreeGold>(new ShopFreeGold(freeGold, refreshFreeGold));

			adBuyTank = AddComp<AD_VideoButtion>(new AD_VideoButtion(null, "tank_mfzs", onAdBuyTank, 
				onAdBuyTankReady, null));
			adBuyTank.AutoRefresh ();

			AddEventListener ("ITEM_BUFF_PRICE_BUYED", refreshListItems);
			AddEventListener ("PLAYER_TANK_BUYED", refreshListItems);
			AddEventListener ("PLAYER_INFO_UPDATED", refreshListItems);

			if (showFlyAnim) {
				ShownAnim ();
			}
		}

		bool isAdBuyTankReady = false;
		void onAdBuyTankReady(bool isReady)
		{
			isAdBuyTankReady = isReady;
			// Before initList has created rows there is nothing to re-render.
			if (listItems.Count > 0) {
				refreshListItems (null);
			}
		}

		void refreshFreeGold (LargeNum amount)
		{
			freeGold.visible = amount.LargerThan (0);
			if (freeGold.visible) {
				list.height = freeGold.y - list.lineGap;
				if (showFlyAnim) {
					freeGoldAnimFly ();
				}
			} else {
				list.height = obj.height;
			}
		}

		/// <summary>
		/// Index of the last rendered row that showed a play button; onAdBuyTank grants the tank in
		/// this row.
		/// </summary>
		int adBuyTankIndex;
		void renderItem( int index, GObject item)
		{
			TankInfo info = infos [index];
			this.GetChild (item, "id").text = info.id.ToString();
			this.GetChild (item, "name").text = info.name;
			this.GetChild (item, "icon").asLoader.url = info.urlIcon;

			// Tanks more than two ids beyond the unlocked one are shown hidden; e.g. unlock id 5
			// hides ids 8 and up.
			item.asCom.GetController ("tankHide").selectedIndex = info.id > PlayerData.me.unlockTankId + 2 ? 1 : 0;

			GButton btnG = this.GetChild (item, "btnGold").asButton;
			btnG.title = LargeNum.ToShortString (info.buyGold);
			btnG.onClick.Set (onClickGoldBuy);
			btnG.data = index;

			GButton btnD = this.GetChild (item, "btnDiamond").asButton;
			btnD.title = LargeNum.ToShortString(info.buyDiamond);
			btnD.onClick.Set (onClickDiamondBuy);
			btnD.data = index;

			btnG.visible = info.buyUseGold;
			// Stays clickable while short of gold if the free-gold ad is ready.
			btnG.enabled = !PlayerData.me.gold.LitterThan (info.buyGold) || MainUI_FreeTrial.isAdFreeGoldReady;
			btnD.visible = info.buyUseDiamond;
			btnD.enabled = !PlayerData.me.diamond.LitterThan (info.buyDiamond);
			GObject lock_ = this.GetChild (item, "btnLocked");
			lock_.enabled = false;
			lock_.visible = !btnG.visible && !btnD.visible;

			GObject btnPlay = this.GetChild (item, "btnPlay");
			// The play button shows only on the video-free tank, and only while its ad is ready.
			btnPlay.visible = info.mustPlay && isAdBuyTankReady;
			if (btnPlay.visible) {
				adBuyTankIndex = index;
			}
			btnPlay.data = index;
			btnPlay.onClick.Set (onClickAdBuyTank);
		}

		void initList ()
		{
			DOTank tank = DataConfig.GetTank (PlayerData.me.unlockTankId);
			// The row count comes from the last tank so it covers the widest unlock range; e.g.
			// levels 30 and 35 give 35 rows. Rows are never added or removed later.
			tank = DataConfig.GetTank (DataConfig.TANK_COUNT);

			int max = Mathf.Max (tank.unlock_buy_gold_level, tank.unlock_buy_diamond_level);

			list.RemoveChildrenToPool ();
			for (int i = 1; i <= max; i++) {
				listItems.Add (list.AddItemFromPool ());
			}
			refreshListItems ();
		}

		void refreshListItems(object data = null)
		{
			priceRate = BuyTank.GetPriceRate ();

			DOTank tank = DataConfig.GetTank (PlayerData.me.unlockTankId);
			int maxGold = tank.unlock_buy_gold_level;
			int maxDiamond = tank.unlock_buy_diamond_level;

			// Id of the tank that can be had by watching a video, taken from the currently
			// unlocked tank.
			int freeTank = tank.freeTank_video;

			infos.Clear ();
			for (int i = 1; i <= listItems.Count; i++) {

				tank = DataConfig.GetTank (i);
				// Combines the global rate from BuyTank with this tank's own rate; the result
				// scales its gold price.
				float priceRateFull = BuyTank.GetPriceRateOfTank (tank, priceRate);

				TankInfo info = new TankInfo ();
				info.id = tank.id;
				info.name = tank.name;
				info.urlIcon = HitBallUI.UI_ItemUrl (tank.icon);
				info.priceRateTotal = priceRateFull;
				info.buyGold = new LargeNum (tank.buy_gold).Multiply (priceRateFull);
				info.buyDiamond = tank.buy_diamond;

				// With maxGold 10 and maxDiamond 13, ids up to 10 cost gold, ids 11 to 13 cost
				// diamonds, and ids 14 and up offer neither and show the lock.
				info.buyUseGold = (tank.id <= maxGold);
				info.buyUseDiamond = !info.buyUseGold && !(tank.id > maxDiamond);
				// A tank is offered for a video only while PlayerFreeTank is not locked.
				info.mustPlay = tank.id == freeTank && !PlayerFreeTank.inst.isLocked ();

				infos.Add (info);
			}

			for (int i = 0; i < listItems.Count; i++) {
				renderItem (i, listItems [i]);
			}
		}

		void onClickGoldBuy(EventContext context)
		{
			Debug.Log ("金币购买");
			int index = (int)((context.sender as GObject).data);
			TankInfo info = infos [index];
			buyTank (info, false);
		}

		void onClickDiamondBuy(EventContext context)
		{
			Debug.Log ("钻石购买");
			int index = (int)((context.sender as GObject).data);
			TankInfo info = infos [index];
			buyTank (info, true);
		}

		void onClickAdBuyTank()
		{
			adBuyTank.onClickMe ();
		}

		void onAdBuyTank (bool isFinished)
		{
			// An ad that was not watched to the end grants nothing.
			if (!isFinished) {
				return;
			}
			Debug.Log ("获取");
			TankInfo info = infos[adBuyTankIndex];

			PlayerFreeTank.inst.DoGet ();
			// The tank is added in the GoldBoxed state.
			PlayerData.me.AddTank (info.id, TankState.GoldBoxed, true);

			new TipFloatWin (GameStrings.BuySuccess, -1);
		}

		void buyTank (TankInfo tank, bool useDiamond)
		{
			// Buys only when BuyTank's check for the chosen currency passes; otherwise the click
			// does nothing here.
			if (useDiamond) {
				if (BuyTank.CheckCanDiamondBuy (tank.buyDiamond)) {
					BuyTank.DiamondBuy (tank.id, tank.buyDiamond);
				}
			} else {
				if (BuyTank.CheckCanGoldBuy (tank.buyGold)) {
					LargeNum need = tank.buyGold;
					BuyTank.GoldBuy (tank.id, need, true);
				}
			}
		}

		public override void Dispose ()
		{
			// Tweens are stopped without completing before the base disposes the views they move.
			killAllTweeners ();

			base.Dispose ();
		}

		void ShownAnim()
		{
			if (listItems.Count < 1) {
				return;
			}

			// Counts rows that fit the list height; only these rows start off screen and slide in.
			int n = Mathf.CeilToInt (list.height / (listItems[0].height + list.lineGap));
			n = Mathf.Min (n, listItems.Count);

			list.touchable = false;
			startX = -list.width - 10;
			for (int i = 0; i < n; i ++) {
				listItems [i].x = startX;
			}
			anims.AddRange (listItems.GetRange (0, n));

			// startAnimFly runs on this repeating timer until it clears the timer itself.
			doLoopBegin (0.1f, startAnimFly, 0);
		}

		void killAllTweeners()
		{
			foreach (GTweener tw in tweeners) {
				tw.Kill (false);
			}
			tweeners.Clear ();
		}

		void onTweenDone(GTweener tw)
		{
			tweeners.Remove (tw);
		}

		void startAnimFly(object o)
		{
			isFlyAnimStarted = true;

			if (indexShowing < listItems.Count) {
				GObject item = listItems [indexShowing];
				Vector2 pos = list.GlobalToLocal (item.LocalToGlobal (Vector2.zero));

				// Stops at the first row whose top lies below the visible height, then snaps the
				// remaining rows into place.
				if (pos.y < list.height) {
					GTweener tw = item.TweenMoveX (0, durationMove).OnComplete (onTweenDone);
					tweeners.Add (tw);
					indexShowing += 1;
				} else {
					for (int i = indexShowing; i < listItems.Count; i++) {
						listItems [i].x = 0;
					}
					clearTimer (startAnimFly);
					doOnce (0.1f, () => {
						list.touchable = true;
						freeGoldAnimFly();
					});
				}
			} else {
				clearTimer (startAnimFly);
				doOnce (0.1f, () => {
					list.touchable = true;
					freeGoldAnimFly();
				});
			}
		}

		void freeGoldAnimFly()
		{
			if (!showFlyAnim) {
				freeGold.x = 0;
				return;
			}
			if (isFreeGoldAnimPlayed) {
				return;
			}
			// Keeps the panel parked off screen until the rows are done, touch is back and the
			// panel is visible; then it slides in once.
			freeGold.x = -freeGold.width - 10;
			if (!isFlyAnimStarted) {
				return;
			}
			if (!list.touchable) {
				return;
			}
			if (!freeGold.visible) {
				return;
			}
			isFreeGoldAnimPlayed = true;
			GTweener tw = freeGold.TweenMoveX (0, durationMove).OnComplete (onTweenDone);
			tweeners.Add (tw);
		}
	}
}
