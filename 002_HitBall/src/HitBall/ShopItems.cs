/*
 * Builds the shop's item list from the player's level and buff levels, with one ItemInfo per row.
 * Each info carries the handler that grants the purchase. Its rows are pooled and index-aligned
 * with infos, and each row's buy buttons store that index as data, so a click looks up the info,
 * runs its handler and then deducts the price. A "PLAYER_INFO_UPDATED" event rebuilds infos and
 * grows or shrinks the pooled rows. On creation the visible rows slide in one per timer tick. The
 * free-diamond panel slides in afterwards, once, and only if it is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

namespace HitBall
{
	public class ShopItems : BaseComponent
	{
		GObject freeDiamond;
		GList list;

		/// <summary>
		/// Row i of listItems always shows infos[i]; button data indices point into infos, so both
		/// lists must be rebuilt together.
		/// </summary>
		List<ItemInfo> infos = new List<ItemInfo>();
		List<GObject> listItems = new List<GObject>();

		List<GObject> anims = new List<GObject>();
		/// <summary>
		/// Holds only tweens still running: each tween removes itself on completion, so Dispose
		/// kills just the live ones.
		/// </summary>
		List<GTweener> tweeners = new List<GTweener>();

		float startX;

		bool isFlyAnimStarted = false;
		const float durationMove = 0.3f;

		/// <summary>
		/// Next row for startAnimFly to slide in; it advances by one per timer tick.
		/// </summary>
		int indexShowing;
		bool isFreeDiamondAnimPlayed = false;

		bool showFlyAnim = true;

		public ShopItems (GObject obj) : base (obj)
		{
			freeDiamond = GetChild ("free");
			freeDiamond.visible = false;

			list = GetChild ("list").asList;
			// Start at full height; refreshFreeDiamond shrinks the list when the free panel
			// appears.
			list.height = obj.height;
			initList ();

			AddComp<ShopFreeDiamond>(new ShopFreeDiamond(freeDiamond, refreshFreeDiamond));

			AddEventListener ("PLAYER_INFO_UPDATED", refreshListItems);

			// Runs after initList, because ShownAnim needs the rows that initList created.
			if (showFlyAnim) {
				ShownAnim ();
			}
		}

		void refreshFreeDiamond (ulong amount)
		{
			freeDiamond.visible = (amount != 0);
			if (freeDiamond.visible) {
				// Ends the list one line gap above the free panel; e.g. panel y 800 and gap 10
				// give a height of 790.
				list.height = freeDiamond.y - list.lineGap;
				if (showFlyAnim) {
					// If the row animation has not finished, this only parks the panel off screen;
					// the end of startAnimFly calls it again to play the slide.
					freeDiamondAnimFly ();
				}
			} else {
				list.height = obj.height;
			}
		}

		void renderItem( int index, GObject item)
		{
			ItemInfo info = infos [index];


			this.GetChild (item, "icon").asLoader.url = info.urlIcon;
			// Rich text is needed because time-item names embed an [img] coin icon.
			this.GetChild (item, "name").asRichTextField.text = info.name;

			GButton btnG = this.GetChild (item, "btnGold").asButton;
			btnG.title = LargeNum.ToShortString (info.buyGold);
			btnG.onClick.Set (onClickGoldBuy);
			btnG.data = index;

			GButton btnD = this.GetChild (item, "btnDiamond").asButton;
			btnD.title = LargeNum.ToShortString(info.buyDiamond);
			btnD.onClick.Set (onClickDiamondBuy);
			btnD.data = index;

			btnG.visible = info.buyUseGold;
			// Stays clickable while short of gold if the free-gold ad is ready, so onClickGoldBuy
			// can route the click to CheckFreeGold.
			btnG.enabled = !PlayerData.me.gold.LitterThan (info.buyGold) || MainUI_FreeTrial.isAdFreeGoldReady;
			btnD.visible = info.buyUseDiamond;
			btnD.enabled = !PlayerData.me.diamond.LitterThan (info.buyDiamond);
			GObject lock_ = this.GetChild (item, "btnLocked");
			lock_.enabled = false;
			// The lock shows only for rows that offer neither currency.
			lock_.visible = !btnG.visible && !btnD.visible;
		}

		void initList ()
		{
			refreshInfos (null);
			list.RemoveChildrenToPool ();

			for (int i = 0; i < infos.Count; i++) {
				GObject item = list.AddItemFromPool ();
				listItems.Add (item);
				renderItem (i, item);
			}
		}

		void refreshListItems(object data = null)
		{
			refreshInfos (null);

			// Reuses existing rows and only adds or removes the difference at the end; e.g. 5
			// infos and 6 rows return row 5 to the pool. New rows get content in the render loop
			// below.
			if (infos.Count > listItems.Count) {
				for (int i = listItems.Count; i < infos.Count; i++) {
					listItems.Add (list.AddItemFromPool ());
				}
			}

			if (infos.Count < listItems.Count) {
				for (int i = listItems.Count - 1; i >= infos.Count; i--) {
					list.RemoveChildToPool (listItems [i]);
					listItems.RemoveAt (i);
				}
			}

			for (int i = 0; i < listItems.Count; i++) {
				renderItem (i, listItems [i]);
			}
		}

		void refreshInfos (object data = null)
		{
			// Entries are always added in this order: time items, next price buff level, next
			// ShouYi tank buff level, the ShouYi item, then the ZengYi item.
			infos.Clear ();

			if (PlayerData.me.level >= DataConfig.TIME_ITEM_NEED_LEVEL) {
				int n = DataConfig.TIME_ITEM_COUNT;
				for (int i = 1; i <= n; i++) {
					DOItem item = DataConfig.GetTimeItem (i);
					ItemInfo info = new ItemInfo ();
					info.handler = buyTimeItem;
					info.id = i;
					// The gold reward is fixed when the list is built; buyTimeItem grants this
					// stored value.
					info.data = PlayerData.me.CalcTimeItemGold (i);
					// Argument {2} is the coin icon URL inside the img tag and {1} is the short
					// gold amount, so the output is the name line followed by icon and amount.
					info.name = string.Format("{0}\n[img]{2}[/img] {1}", 
						item.name, LargeNum.ToShortString(info.data), HitBallUI.UI_ItemUrl ("coin"));
					info.urlIcon = HitBallUI.UI_ItemUrl (item.icon);
					info.buyGold = new LargeNum(0);
					info.buyDiamond = item.price_diamond;
					info.buyUseGold = false;
					info.buyUseDiamond = true;
					if (PlayerData.me.level < DataConfig.TIME_ITEM_NEED_LEVEL) {
						info.buyUseGold = false;
						info.buyUseDiamond = false;
					}
					infos.Add (info);
				}
			}

			// Asks for the level after the current one; a null result means no further level, so
			// no entry is added.
			DOTankBuffPrice mp = DataConfig.GetTankPriceBuff (PlayerData.me.tankBuffPriceLevel + 1);
			if (mp != null) {
				ItemInfo info = new ItemInfo ();
				info.handler = buyTankBuffPrice;
				info.id = mp.id;
				info.name = mp.name;
				info.urlIcon = HitBallUI.UI_ItemUrl (mp.icon);
				info.buyGold = mp.price;
				info.buyDiamond = 0;
				info.buyUseGold = true;
				info.buyUseDiamond = false;
				infos.Add (info);
			}

			DOTankBuffShouYi sy = DataConfig.GetTankShouYiBuff (PlayerData.me.tankBuffShouYiLevel + 1);
			if (sy != null) {
				ItemInfo info = new ItemInfo ();
				info.handler = buyTankBuffShouYi;
				info.id = sy.id;
				info.name = sy.name;
				info.urlIcon = HitBallUI.UI_ItemUrl (sy.icon);
				info.buyGold = sy.price;
				info.buyDiamond = 0;
				info.buyUseGold = true;
				info.buyUseDiamond = false;
				infos.Add (info);
			}

			ItemBuffShouYi itemsy = ItemBuffShouYi.inst;
			if (PlayerData.me.level >= itemsy.needLevel) {
				ItemInfo info = new ItemInfo ();
				info.handler = buyItemShouYi;
				info.id = 0;
				info.name = itemsy.name;
				info.urlIcon = HitBallUI.UI_ItemUrl (itemsy.icon);
				info.buyGold = new LargeNum(0);
				info.buyDiamond = itemsy.priceDiamond;
				info.buyUseGold = false;
				info.buyUseDiamond = true;
				infos.Add (info);
			}

			// The ZengYi item is added with no level check.
			ItemBuffZengYi itemzy = ItemBuffZengYi.inst;
			{
				ItemInfo info = new ItemInfo ();
				info.handler = buyItemZengYi;
				info.id = 0;
				info.name = itemzy.name;
				info.urlIcon = HitBallUI.UI_ItemUrl (itemzy.icon);
				info.buyGold = new LargeNum(0);
				info.buyDiamond = itemzy.priceDiamond;
				info.buyUseGold = false;
				info.buyUseDiamond = true;
				infos.Add (info);
			}
		}

		void onClickGoldBuy(EventContext context)
		{
			Debug.Log ("金币购买");
			int index = (int)((context.sender as GObject).data);
			ItemInfo info = infos [index];
			// When gold is short, no purchase is made and the free-gold check runs instead.
			if (PlayerData.me.gold.LitterThan (info.buyGold)) {
				MainUI_FreeTrial.CheckFreeGold ();
				return;
			}
			info.handler.Invoke (info);
			PlayerData.me.DelGold (info.buyGold);

			new TipFloatWin (GameStrings.BuySuccess, -1);
		}

		void onClickDiamondBuy(EventContext context)
		{
			Debug.Log ("钻石购买");
			int index = (int)((context.sender as GObject).data);
			ItemInfo info = infos [index];
			// No balance check here; it relies on renderItem having disabled the button when
			// diamonds are short.
			info.handler.Invoke (info);
			PlayerData.me.DelDiamond (info.buyDiamond);

			new TipFloatWin (GameStrings.BuySuccess, -1);
		}

		void buyTimeItem(ItemInfo info)
		{
			new CongratulationWin(CongratulationItemType.GOLD, info.data, null, null);
			PlayerData.me.AddGold (info.data);
		}

		void buyTankBuffPrice(ItemInfo info)
		{
			// Storing the bought level id makes the next refreshInfos offer id + 1.
			PlayerData.me.tankBuffPriceLevel = info.id;
		}

		void buyTankBuffShouYi(ItemInfo info)
		{
			PlayerData.me.tankBuffShouYiLevel = info.id;
		}

		void buyItemShouYi(ItemInfo info)
		{
			ItemBuffShouYi.inst.actived = true;
		}

		void buyItemZengYi(ItemInfo info)
		{
			ItemBuffZengYi.inst.actived = true;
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

			// Counts rows that fit the list height; e.g. height 790, row 100, gap 10 give
			// ceil(7.18) = 8. Only these rows are pushed off screen.
			int n = Mathf.CeilToInt (list.height / (listItems[0].height + list.lineGap));
			n = Mathf.Min (n, listItems.Count);

			list.touchable = false;
			// Places each row fully left of the list, plus a 10 unit margin.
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
			// freeDiamondAnimFly checks this flag, so the free panel cannot slide before the rows
			// have started.
			isFlyAnimStarted = true;

			if (indexShowing < listItems.Count) {
				GObject item = listItems [indexShowing];
				// Converts the row origin into list coordinates, so the scroll position is
				// included.
				Vector2 pos = list.GlobalToLocal (item.LocalToGlobal (Vector2.zero));

				// Only rows whose top lies inside the visible height are animated; reaching the
				// first one below stops the sequence.
				if (pos.y < list.height) {
					GTweener tw = item.TweenMoveX (0, durationMove).OnComplete (onTweenDone);
					tweeners.Add (tw);
					indexShowing += 1;
				} else {
					// Rows below the visible area snap straight to x 0 without a tween.
					for (int i = indexShowing; i < listItems.Count; i++) {
						listItems [i].x = 0;
					}
					clearTimer (startAnimFly);
					// Touch comes back 0.1 after the last tick; only then can the free panel
					// slide.
					doOnce (0.1f, () => {
						list.touchable = true;
						freeDiamondAnimFly();
					});
				}
			} else {
				clearTimer (startAnimFly);
				doOnce (0.1f, () => {
					list.touchable = true;
					freeDiamondAnimFly();
				});
			}
		}

		void freeDiamondAnimFly()
		{
			if (!showFlyAnim) {
				freeDiamond.x = 0;
				return;
			}
			if (isFreeDiamondAnimPlayed) {
				return;
			}
			// Keeps the panel parked off screen until every guard below passes. Whichever comes
			// last, the end of the row animation or the panel becoming visible, triggers the
			// single slide.
			freeDiamond.x = -freeDiamond.width - 10;
			if (!isFlyAnimStarted) {
				return;
			}
			if (!list.touchable) {
				return;
			}
			if (!freeDiamond.visible) {
				return;
			}
			isFreeDiamondAnimPlayed = true;
			GTweener tw = freeDiamond.TweenMoveX (0, durationMove).OnComplete (onTweenDone);
			tweeners.Add (tw);
		}
	}
}
