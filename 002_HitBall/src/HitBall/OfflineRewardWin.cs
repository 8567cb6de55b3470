/*
 * Offers gold earned offline, either as the base amount or, after a finished video ad, three times
 * that amount. A static openWin keeps one window at a time. Building a new one makes the old
 * window grant its base gold without a reward screen and close. onClose disables both buttons and
 * clears openWin before closing, so every exit path (get, ad, guide popup, auto-get) goes through
 * it once.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class OfflineRewardWin : BaseWindow
    {
        public OfflineRewardWin(LargeNum gold)
        {
            // Example: a window for 100 gold is open and another arrives with 50; the first adds
            // 100 and closes, and the second takes over openWin.
            if (OfflineRewardWin.openWin != null)
            {
                OfflineRewardWin.openWin.autoGet();
            }
            OfflineRewardWin.openWin = this;
            this.gold = gold;
            this.createUI("HitBall", "OfflineRewardWinUI", new Callback(this.onUIComlete), true, true, true, null, null, false, false);
        }

        private void onUIComlete()
        {
            GameCtrl.PlayShortSound("Sound_inform");
            LargeNum res = new LargeNum(this.gold);
            this.btnGet = this.GetChild("btnGet").asButton;
            this.btnGet.onClick.Set(onClickGet);
            this.btnGet.title = "x" + res.ToShortString();
            this.ctrlAd = view.GetController("ad");
            // Starts at 0 so the ad button stays in its "not ready" state until onAdReady(true)
            // sets 1.
            this.ctrlAd.selectedIndex = 0;
            this.ad = base.AddComp(new AD_VideoButtion(this.GetChild("btnPlay"), "double_mfzs", new Callback<bool>(this.onAdPlayed), new Callback<bool>(this.onAdReady), null));
            LargeNum baseGold = new LargeNum(this.gold);
            // The ad title shows base plus base plus base, i.e. three times the gold, matching the
            // Multiply(3) grant in onAdPlayed; 100 gold shows as 300.
            this.ad.SetTitle("x" + res.Add(baseGold).Add(baseGold).ToShortString());
            // A guide popup closes the window without granting any gold.
            this.AddEventListener("GUIDE_SHOW", new Event_CallBack(this.onGuideShow));
        }

        private void onGuideShow(object o)
        {
            this.onClose();
        }

        private void onClose()
        {
            this.btnGet.enabled = false;
            this.ad.SetEnabled(false);
            OfflineRewardWin.openWin = null;
            base.Close();
        }

        private void onClickGet()
        {
            this.onClose();
            new CongratulationWin(CongratulationItemType.GOLD, this.gold, delegate (CongratulationItemType a, LargeNum b)
            {
            }, null);
            // Grants the base gold and counts one offline-income collection for the task.
            PlayerData.me.AddGold(this.gold);
            PlayerTask.AddAmount("getOfflineIncome", 1L);
        }

        private void onAdReady(bool isReady)
        {
            if (!isReady)
            {
                return;
            }
            this.ctrlAd.selectedIndex = 1;
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished)
            {
                return;
            }
            this.onClose();
            // The copy keeps this.gold unchanged while the tripled value is built.
            LargeNum tripleGold = new LargeNum(this.gold).Multiply(3UL);
            new CongratulationWin(CongratulationItemType.GOLD, tripleGold, delegate (CongratulationItemType a, LargeNum b)
            {
            }, null);
            PlayerData.me.AddGold(tripleGold);
            PlayerTask.AddAmount("getOfflineIncome", 1L);
        }

        private void autoGet()
        {
            this.onClose();
            PlayerData.me.AddGold(this.gold);
        }

        private LargeNum gold;

        private static OfflineRewardWin openWin;

        private AD_VideoButtion ad;

        private Controller ctrlAd;

        private GButton btnGet;
    }
}
