/*
 * Shows a reward popup for gold, diamonds, a buff item or tanks, then reports the award back to
 * the caller once the player dismisses it. Each constructor stores the type, the amount and an
 * optional callback, builds the "x" amount label and starts building the UI. onUIComlete then
 * fills the window according to the item type and plays a sound and a particle effect. The OK
 * button stays hidden for two seconds. Pressing it either flies a gold or diamond icon into the
 * counter or closes at once, and doClose then closes the window and the ad panel and fires the
 * stored callback.
 */
using System;
using FairyGUI;
using RS;
using UnityEngine;

namespace HitBall
{
    /// <summary>
    /// onUIComlete casts the member to int and uses it as the page of the "itemType" controller, so
    /// the order of these members decides which page each type shows. Reordering them changes the
    /// pages.
    /// </summary>
    public enum CongratulationItemType
    {
        GOLD = 0,
        DIAMOND,
		ITEM_SHOUYI,
		ITEM_ZENGYI,
        ITEM_TIME,
        TANK
	}

	public class CongratulationWin : BaseWindow
	{
		AD_LoadMsg adYuans = null;
		PlayerGoldDiam goldDiam = null;
		Callback<CongratulationItemType,ulong> callback = null;
        CongratulationItemType itemType = CongratulationItemType.GOLD;
		ulong amount = 0;
        /// <summary>
        /// Holds "x" plus the short form of the amount, or stays empty when the amount is zero. The
        /// item and tank branches of onUIComlete blank it.
        /// </summary>
        string strAmount = "";
        string urlIcon = null;
        /// <summary>
        /// Filled only by the LargeNum constructor and passed only to largeCallback.
        /// </summary>
        LargeNum largeAmount = LargeNum.ZERO;
        Callback<CongratulationItemType,LargeNum> largeCallback = null;
        
		/// <summary>
		/// LargeNum variant: the amount is returned through largeCallback, and the gold/diamond counter
		/// is never preset.
		/// </summary>
		public CongratulationWin(CongratulationItemType itemType, LargeNum amount, Callback<CongratulationItemType,LargeNum> callback = null, string urlIcon = null)
		{
            this.itemType = itemType;
            this.largeAmount = amount;
            // An amount of zero gives an empty label rather than "x0".
            strAmount = amount.LargerThan(0) ? ("x" + amount.ToShortString()) : "";
            this.setAmountShow = false;
            this.largeCallback = callback;
            this.urlIcon = urlIcon;
			createUI("HitBall", "CongratulationWinUI", new Callback(onUIComlete), true, true, true, null, null, false, false);
		}

        /// <summary>
        /// The ulong amount is what the callback receives. amoutShow is the separate value the gold
        /// or diamond counter is set to before the fly animation, enabled through setAmountShow.
        /// </summary>
        public CongratulationWin(CongratulationItemType itemType, ulong amount, LargeNum amoutShow, Callback<CongratulationItemType,ulong> callback = null, string urlIcon = null)
        {
            this.itemType = itemType;
            this.amount = amount;
            strAmount = amount > 0 ? ("x" + LargeNum.ToShortString(amount)) : "";
            this.amoutShow = amoutShow;
            this.setAmountShow = true;
            this.callback = callback;
            this.urlIcon = urlIcon;
            createUI("HitBall", "CongratulationWinUI", new Callback(onUIComlete), true, true, true, null, null, false, false);
        }

		/// <summary>
		/// In this variant the counter is not preset.
		/// </summary>
		public CongratulationWin(CongratulationItemType itemType, ulong amount, Callback<CongratulationItemType, ulong> callback = null, string urlIcon = null)
		{
			this.itemType = itemType;
			this.amount = amount;
            strAmount = amount > 0 ? ("x" + LargeNum.ToShortString(amount)) : "";
            this.setAmountShow = false;
			this.callback = callback;
            this.urlIcon = urlIcon;
			createUI("HitBall", "CongratulationWinUI", new Callback(onUIComlete), true, true, true, null, null, false, false);
		}
        /// <summary>
        /// Field initializers run before any constructor body, so the values the constructors
        /// assign here are kept even though these fields are declared below them.
        /// </summary>
        LargeNum amoutShow = LargeNum.ZERO;
        bool setAmountShow = false;
		public void onUIComlete()
		{
            GameCtrl.PlayShortSound("Sound_congratulation");

            goldDiam = this.AddComp(new PlayerGoldDiam(GetChild(mainView, "gold_diam")));
            string itemName = "";
            // Each branch sets the counter's visibility with SetShow and chooses the name text.
            // Gold and diamond keep the amount label, while the item and tank branches show a name
            // and blank the amount. ITEM_TIME matches no branch, so it keeps an empty name and the
            // original label.
            if (itemType == CongratulationItemType.GOLD)
            {
				goldDiam.SetShow(false, true);
                if (setAmountShow)
                {
                    goldDiam.SetGold(amoutShow);
                }
			}
            else if (itemType == CongratulationItemType.DIAMOND)
            {
                goldDiam.SetShow(true, false);
                if (setAmountShow)
                {
                    goldDiam.SetDiamond(amoutShow);
                }
            }
            else if (itemType == CongratulationItemType.ITEM_SHOUYI)
            {
                goldDiam.SetShow(false, false);
                itemName = ItemBuffShouYi.inst.name;
                strAmount = "";
            }
            else if (itemType == CongratulationItemType.ITEM_ZENGYI)
            {
                goldDiam.SetShow(false, false);
                itemName = ItemBuffZengYi.inst.name;
                strAmount = "";
            }
            else if (itemType == CongratulationItemType.TANK)
            {
                goldDiam.SetShow(false, false);
                // The tank text is the localized "tanksAmount" format string filled with the raw
                // ulong amount.
                itemName = string.Format(GameStrings.Get("tanksAmount"), amount);
                strAmount = "";
            }

            GetChild("btnOK").onClick.Set(onClickOK);
			comp.GetController("itemType").selectedIndex = (int)itemType;
			GetChild("amount").text = strAmount;
			GetChild("name").text = itemName;
            // The loader is only changed when an icon url was passed.
            if (!String.IsNullOrEmpty(urlIcon)) {
                GetChild("icon").asLoader.url = urlIcon;
            }

            GGraph effect = GetChild("effect").asGraph;
            // The prefab arrives through a callback. The graph's placeholder display object is
            // disposed, and the instantiated effect is wrapped in its place at z 500 and scale
            // 160.
            GameCtrl.inst.GetEffectPrefab("Effect_congratulation", (GameObject prefab) =>
            {
				GameObject obj = GameObject.Instantiate(prefab);
                obj.transform.localPosition = new Vector3(0, 0, 500);
                obj.transform.localScale = Vector3.one * 160;
                effect.displayObject.Dispose();
                effect.SetNativeObject(new GoWrapper(obj));
            });

            adYuans = this.AddComp(new AD_LoadMsg(GetChild(mainView, "ad")));
            // Hiding the button and showing it again through doOnce keeps the window from being
            // dismissed during its first two seconds.
            GetChild("btnOK").visible = false;
            doOnce(2f,()=> {
                GetChild("btnOK").visible = true;
            });
		}

		void onClickOK()
		{
            // The button is hidden on the first tap, so a second tap cannot start another fly
            // animation or a second close and callback.
            GetChild("btnOK").visible = false;
			var fly = GetChild("fly").asLoader;
			// Diamond and gold run their fly animation and then the counter effect, and only that
			// effect's completion calls doClose. The other types close immediately.
			if (itemType == CongratulationItemType.DIAMOND)
			{
				goldDiam.flyDiamond(fly, () => {
					goldDiam.ShowEffectDiamond(doClose);
                });
			}
			else if (itemType == CongratulationItemType.GOLD)
			{
				goldDiam.flyGold(fly, () =>
				{
					goldDiam.ShowEffectGold(doClose);
				});
			}
            else
            {
                doClose();
            }
		}

		/// <summary>
		/// Only one of callback and largeCallback is ever set by a constructor, so the caller gets
		/// exactly one notification, after the window has closed and the ad has been dismissed.
		/// </summary>
		void doClose()
		{
			Close();
			adYuans?.CloseAD();
            callback?.Invoke(itemType, amount);
            largeCallback?.Invoke(itemType, largeAmount);
        }
    }
}
