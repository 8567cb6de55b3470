/*
 * Shows the prize from one lucky-draw spin and, for gold, credits it and may offer a doubling
 * video. Gold is added to PlayerCashPoint as soon as the UI appears. For prizes under 300 the back
 * button hides for two seconds and an ad button appears; a completed video adds the same amount
 * again. Other prizes and non-doubling gold close themselves after 2.5 seconds, and every path
 * ends in beginClose, which opens HongbaoAwardGoldWin for gold before closing.
 */
using FairyGUI;
using System;
using UnityEngine;

namespace HitBall
{
    public class SuperLuckyAwardWin : BaseWindow
    {
        AD_VideoButtion ad;
        GButton btnBack, btnOpen;
        GTextField txtAmount;
        GTextField tip;
        Controller ctrlOpen, ctrlType;

        SuperLuckyItem item;
        int intAmount;

        bool canDouble = false;

        public SuperLuckyAwardWin(SuperLuckyItem item)
        {
            this.item = item;
            // Fractional amounts are floored, so only whole gold is credited.
            intAmount = Mathf.FloorToInt(item.amount);
            createUI_Top("HitBall", "SuperLuckyAwardWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            GameCtrl.PlayShortSound("Sound_inform");

            btnBack = GetChild(mainView, "btnBack").asButton;
            btnBack.onClick.Set(beginClose);
            ctrlOpen = comp.GetController("open");
            ctrlType = comp.GetController("type");
            txtAmount = GetChild("amount").asTextField;
            btnOpen = GetChild("btnOpen").asButton;
            btnOpen.onClick.Set(onClickOpen);
            txtAmount.text = item.desc;
            ctrlOpen.selectedIndex = 0;
            if (item.type == SuperLuckyItemType.Gold)
            {
                ctrlType.selectedIndex = 0;
                PlayerCashPoint.inst.amount += intAmount;
                // Of the wheel's gold slots, 200 and 80 can be doubled; 300 cannot.
                canDouble = item.amount < 300;
            }
            else 
            {
                // Type controller pages: 0 for gold, 1 for iPhone shards, 2 for the other shards.
                ctrlType.selectedIndex = item.type == SuperLuckyItemType.iPhone11Shards ? 1 : 2;
                canDouble = false;
            }
            if (canDouble)
            {
                btnBack.visible = false;
                // Holds back the back button so the doubling offer is seen first.
                doOnce(2f, () => btnBack.visible = true);
                ad = AddComp<AD_VideoButtion>(new AD_VideoButtion(null, "rank_energy_mfzs", onAdPlayed));
                ad.AutoRefresh();
                ctrlOpen.selectedIndex = 0;
                GameCtrl.inst.GetEffectPrefab("HBDK_lingqu2", prefab =>
                {
                    GameObject prefabMain = UnityEngine.Object.Instantiate(prefab);
                    prefabMain.transform.localPosition = new Vector3(0, 10, 100);
                    prefabMain.transform.localScale = Vector3.one * 100;
                    prefabMain.transform.localRotation = Quaternion.identity;
                    GGraph holder = btnOpen.GetChild("effect").asGraph;
                    holder.displayObject.Dispose();
                    holder.SetNativeObject(new FairyGUI.GoWrapper(prefabMain));
                });
            }
            else
            {
                btnBack.visible = true;
                ctrlOpen.selectedIndex = 1;
                doOnce(2.5f, beginClose);
            }
        }

        void beginClose(object o = null)
        {
            // Cancels the pending auto-close so a manual close does not run beginClose a second
            // time.
            clearTimer(beginClose);
            btnBack.visible = false;

            if (item.type == SuperLuckyItemType.Gold)
            {
                // The gold window gets the final amount and Close as its callback, so this window
                // closes after it.
                new HongbaoAwardGoldWin(intAmount, Close);
            }
            else
            {
                Close();
            }
        }

        void onClickOpen()
        {
            if(ad.isReady)
            {
                ad.onClickMe();
            }
            else
            {
                new TipFloatWin(GameStrings.Get("noAdVideo"), -1f);
            }
        }

        void onAdPlayed(bool isFinished)
        {
            if (!isFinished)
            {
                return;
            }
            // Adds a second copy of the amount already credited on open. Example: 80 is credited
            // on open and 80 more here, so 160 is shown and passed on.
            PlayerCashPoint.inst.amount += intAmount;
            intAmount = intAmount * 2;
            txtAmount.text = "x" + intAmount;
            ctrlOpen.selectedIndex = 1;
            beginClose(null);
        }
    }
}
