/*
 * Lists the real-money packs and starts a payment for the clicked pack, keeping it in paying. Pay
 * result events then grant that pack's gems, gold, ad removal and robot, or report the failure,
 * and always clear paying. Pack id 1 is shown until one successful purchase saves
 * NOVICE_PACK_DONE. After that, the rebuild done on success drops it. Pack 1 also gets a particle
 * effect, which is hidden while scrolled above the list's top edge.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace HitBall
{
	public class ShopPays : BaseComponent
	{
		/// <summary>
		/// GameData key that records the one-time pack 1 as bought.
		/// </summary>
		const string NOVICE_PACK_DONE = "NOVICE_PACK_DONE";

		GList list;
		GGraph effect;
		List<DOShop> shops = new List<DOShop>();

		public ShopPays (GObject obj) : base (obj)
		{
			list = GetChild ("list").asList;
			initList ();

			AddEventListener ("1Pay_success", onPaySucc);
			AddEventListener ("2Pay_fail", onPayFail);
			AddEventListener ("3Pay_cancel", onPayCancel);

			list.scrollPane.onScroll.Set (checkEffectVis);
		}

		void checkEffectVis()
		{
			if (effect == null) {
				return;
			}
			// Takes the effect's bottom-right corner into the list parent's space; e.g. list y 200
			// and corner y 180 hide the effect.
			Vector2 v = effect.parent.LocalToGlobal (effect.xy + effect.size);
			v = list.parent.GlobalToLocal (v);
			effect.visible = v.y > list.y;
		}

		void initList()
		{
			shops.Clear ();
			// Asks DataConfig for each shop id from 1 up to the shop count.
			for (int i = 1; i <= DataConfig.shops.Count; i++) {
				
				DOShop shop = DataConfig.GetShop (i);
				if (shop.id == 1 && GameData.GetBool (NOVICE_PACK_DONE, false)) {
					continue;
				}
				shops.Add (shop);
			}
			list.RemoveChildrenToPool ();
			// Cleared because rows are pooled; renderItem re-attaches the effect for pack 1 once
			// its prefab loads.
			effect = null;
			for (int i = 0; i < shops.Count; i++) {
				renderItem (i, list.AddItemFromPool ());
			}
		}

		void renderItem (int index, GObject item)
		{
			DOShop shop = shops [index];
			// The "type" controller page is the shop id minus one.
			GetChild (item, "bg").asCom.GetController ("type").selectedIndex = shop.id - 1;
			GetChild (item, "bg/price").asLoader.component.text = GameCtrl.isOverSeaVersion ? ("U " + shop.dollar) : ("R " + shop.rmb);

			Controller ctrl = item.asCom.GetController ("count");

			if (shop.id == 1) {
				
				// The prefab arrives through a callback, so effect stays null and checkEffectVis
				// does nothing until it loads. The graph's own display object is then replaced by
				// the wrapped GameObject.
				GameCtrl.inst.GetEffectPrefab("Effect_shopFirst", (prefab) => {
					
					GameObject obj = GameObject.Instantiate<GameObject> (prefab);
					obj.transform.localScale = Vector3.one * 100;
					obj.transform.localPosition = Vector3.forward;
					effect = GetChild (item, "bg/markValue/effect").asGraph;
					effect.visible = false;
					effect.displayObject.Dispose ();
					effect.SetNativeObject (new GoWrapper (obj));
					effect.visible = true;
				});
				
				ctrl.selectedIndex = 1;
			} else if (shop.id == 2) {
				ctrl.selectedIndex = 2;
				string off = (Languages.currLang == "cn") ? "5" : "50%";
				GetChild (item, "bg/markOff").text = string.Format (GameStrings.Get ("fmtPriceOff"), off);

				// The shown full price is twice the pack price; e.g. rmb 6 shows ￥12.
				string oldPrice = GameCtrl.isOverSeaVersion ? ("$" + (shop.dollar * 2f)) : ("￥" + (shop.rmb * 2f));
				GetChild (item, "bg/tipOldPrice").text = string.Format (GameStrings.Get ("fmtPriceFull"), oldPrice);
			} else if (shop.id == 3 || shop.id == 4) {
				ctrl.selectedIndex = 1;
			} else {
				ctrl.selectedIndex = 0;
			}

			GetChild (item, "diam").text = "x" + shop.gems;
			GetChild (item, "gold").text = "x" + shop.golds.ToShortString ();

			item.data = index;
			item.onClick.Set (onClickPay);
		}

		void onClickPay(EventContext context)
		{
			
			if (!PayUtils.IsPayReady ()) {
				onPayNotReady ();
				return;
			}


			int index = (int)((context.sender as GObject).data);
			// Must be set before ordering, because the pay result handlers read it.
			paying = shops[index];

			PayUtils.OrderPay (paying.id);
			GameTJ.Pay_Start (paying.id);
		}

		void onPayNotReady()
		{
			new TipFloatWin (GameStrings.Get ("fmtPayNotReady"), 2);
		}

		DOShop paying;

		void onPaySucc (object o = null)
		{
			// A success event with no pending pack grants nothing.
			if (paying == null) {
				return;
			}
			if (paying.gems > 0) {
				PlayerData.me.AddDiamond (paying.gems);
			}
			
			if (paying.golds.LargerThan (0)) {
				PlayerData.me.AddGold (paying.golds);
			}
            if (paying.remove_ad > 0)
            {
                GameCtrl.isRemoveAD = true;
            }
			if(paying.war_machine > 0){
				PlayerLab.inst.ActivateId(PlayerLab.ID_ROBOT);
			}
			if(paying.id == 1){
				GameData.SetBool(NOVICE_PACK_DONE, true);
			}

			// Rebuilt after saving NOVICE_PACK_DONE so pack 1 disappears at once.
			initList ();

			new TipFloatWin (GameStrings.Get("fmtPaySuccess"), 2);
			paying = null;
			GameTJ.Pay_Succ ();
		}

		void onPayFail (object o = null)
		{
			new TipFloatWin (GameStrings.Get("fmtPayFail"), 2);
			paying = null;
			GameTJ.Pay_Fail ();
		}
		void onPayCancel (object o = null)
		{
			new TipFloatWin (GameStrings.Get("fmtPayCancel"), 2);
			paying = null;
			// Cancel is reported to GameTJ the same way as a failure.
			GameTJ.Pay_Fail ();
		}
	}
}
