/*
 * A window that lists the time items for sale for diamonds, using a virtual list. refreshList
 * rebuilds infos and resets numItems, which makes the list re-render its rows through renderItem.
 * A purchase runs the item's handler, deducts the price and refreshes the list. The list is also
 * refreshed when a "PLANER_TANK_UPDATED" event arrives.
 */
using System.Collections.Generic;
using FairyGUI;

namespace HitBall
{
	public class ShopTimeItemWin : BaseWindow
	{
		AD_LoadMsg adYuans;

		GList list;

		List<ItemInfo> infos = new List<ItemInfo>();
		/// <summary>
		/// Computed once when the UI completes, from the player's level against the time-item level
		/// requirement.
		/// </summary>
		bool locked = true;

		public ShopTimeItemWin ()
		{
			// onUIComlete runs after the UI package has built the window; every child lookup
			// happens there.
			createUI ("HitBall", "ShopTimeItemWinUI", this.onUIComlete, true, true, true, null, null, false, false);
		}

		public void onUIComlete ()
		{
			locked = PlayerData.me.level < DataConfig.TIME_ITEM_NEED_LEVEL;

			GetChild ("win/btnClose").onClick.Set (doClose);

			list = GetChild ("list").asList;
			// A virtual list builds rows only for visible indices and calls renderItem for each,
			// so infos must be current before numItems changes.
			list.SetVirtual ();
			list.itemRenderer = renderItem;
			list.numItems = infos.Count;

			refreshList (null);
			AddEventListener ("PLANER_TANK_UPDATED", (o) => {
				refreshList (null);
			});

			adYuans = AddComp<AD_LoadMsg>(new AD_LoadMsg(GetChild (mainView, "ad"), true, "load_msg"));
		}

		void doClose()
		{
			// adYuans is only assigned in onUIComlete, hence the null-conditional.
			adYuans?.CloseAD ();
			Close ();
		}

		void renderItem( int index, GObject item)
		{
			ItemInfo info = infos [index];

			this.GetChild (item, "icon").asLoader.url = info.urlIcon;
			this.GetChild (item, "name").text = info.name;

			GButton btnG = this.GetChild (item, "btnGold").asButton;
			btnG.title = info.buyGold.ToString();
			btnG.onClick.Set (onClickGoldBuy);
			btnG.data = index;

			GButton btnD = this.GetChild (item, "btnDiamond").asButton;
			btnD.title = info.buyDiamond.ToString();
			btnD.onClick.Set (onClickDiamondBuy);
			btnD.data = index;

			btnG.visible = info.buyUseGold;
			btnG.enabled = !PlayerData.me.gold.LitterThan (info.buyGold);
			btnD.visible = info.buyUseDiamond;
			btnD.enabled = !PlayerData.me.diamond.LitterThan (info.buyDiamond);
			GObject lock_ = this.GetChild (item, "btnLocked");
			lock_.enabled = false;
			lock_.visible = !btnG.visible && !btnD.visible;
		}

		void refreshList(object data = null)
		{
			infos.Clear ();

			if (PlayerData.me.level >= DataConfig.TIME_ITEM_NEED_LEVEL) {
				int n = DataConfig.TIME_ITEM_COUNT;
				for (int i = 1; i <= n; i++) {
					DOItem item = DataConfig.GetTimeItem (i);
					ItemInfo info = new ItemInfo ();
					info.handler = buyTimeItem;
					info.id = i;
					info.data = PlayerData.me.CalcTimeItemGold (i);
					// The name's second line puts a coin icon before the short gold reward.
					info.name = $"{item.name}\n[img]{HitBallUI.UI_ItemUrl ("coin")}[/img] {LargeNum.ToShortString(info.data)}";
					info.urlIcon = HitBallUI.UI_ItemUrl (item.icon);
					info.buyGold = new LargeNum (0);
					info.buyDiamond = item.price_diamond;
					info.buyUseGold = false;
					info.buyUseDiamond = true;
					if (locked) {
						info.buyUseDiamond = false;
						info.buyUseGold = false;
					}
					infos.Add (info);
				}
			}

			// Resetting numItems makes the virtual list call renderItem again with the new infos.
			list.numItems = infos.Count;
		}

		void onClickGoldBuy(EventContext context)
		{
			int index = (int)((context.sender as GObject).data);
			ItemInfo info = infos [index];
			info.handler.Invoke (info);
			PlayerData.me.DelGold (info.buyGold);

			refreshList (null);
		}

		void onClickDiamondBuy(EventContext context)
		{
			int index = (int)((context.sender as GObject).data);
			ItemInfo info = infos [index];
			info.handler.Invoke (info);
			PlayerData.me.DelDiamond (info.buyDiamond);

			// Refreshing redraws the buttons' enabled states against the new balances.
			refreshList (null);
		}

		void buyTimeItem(ItemInfo info)
		{
			new CongratulationWin(CongratulationItemType.GOLD, info.data, null, null);
			PlayerData.me.AddGold (info.data);

			new TipFloatWin (GameStrings.BuySuccess, -1);
		}
	}
}
