/*
 * Drives the free-diamond offer behind a video ad. The AD_VideoButtion refreshes itself; its
 * readiness changes and the FREE_DIAMOND_GET event both recompute the amount. The amount is
 * PlayerFreeDiamond's amount while the ad is ready and 0 otherwise, and each refresh shows it and
 * passes it to onRefresh. A finished ad shows a congratulation window, adds the cached amount and
 * calls DoGet.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class ShopFreeDiamond : BaseComponent
    {
        private AD_VideoButtion ad;

        public ShopFreeDiamond(GObject obj, Callback<ulong> onRefresh) : base(obj)
        {
            this.onRefresh = onRefresh;
            this.ad = base.AddComp<AD_VideoButtion>(new AD_VideoButtion(this.GetChild("btnPlay"), "gift_mfzs", delegate (bool isFinished)
            {
                this.onAdPlayed(isFinished);
            }, delegate (bool isReady)
            {
                this.onAdReady(isReady);
            }, null));
            this.ad.AutoRefresh();
            this.AddEventListener("FREE_DIAMOND_GET", delegate (object o)
            {
                this.refreshAmount();
            });
            this.refreshAmount();
        }

        private void refreshAmount()
        {
            // While the ad is not ready the offer shows x0 and reports 0 to onRefresh.
            this.amount = (this.ad != null && this.ad.isReady) ? PlayerFreeDiamond.inst.GetAmount() : 0UL;
			base.GetChild("amount").text = "x" + LargeNum.ToShortString(this.amount);
            this.onRefresh?.Invoke(this.amount);
        }

        private void onAdReady(bool isReady)
        {
            this.refreshAmount();
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished)
            {
                return;
            }
            // Grants the amount cached by the last refresh, not a freshly read value.
            new CongratulationWin(CongratulationItemType.DIAMOND, this.amount, null, null);
            PlayerData.me.AddDiamond(this.amount);
            PlayerFreeDiamond.inst.DoGet();
        }

        private Callback<ulong> onRefresh;

        private ulong amount;
    }
}
