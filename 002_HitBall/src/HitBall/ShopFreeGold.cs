/*
 * Drives the free-gold offer behind a video ad, in the same way as the diamond offer but with a
 * LargeNum amount. Readiness changes and FREE_GOLD_GET recompute the amount: PlayerFreeGold's
 * amount while the ad is ready, zero otherwise. The label updates at once, while onRefresh is
 * delayed by 0.1. A finished ad shows a congratulation window, adds the cached amount and calls
 * DoGet.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class ShopFreeGold : BaseComponent
    {
        private AD_VideoButtion ad;
        public ShopFreeGold(GObject obj, Callback<LargeNum> onRefresh) : base(obj)
        {
            this.onRefresh = onRefresh;
            this.ad = base.AddComp<AD_VideoButtion>(new AD_VideoButtion(this.GetChild("btnPlay"), "goal_mfzs", delegate (bool isFinished)
            {
                this.onAdPlayed(isFinished);
            }, delegate (bool isReady)
            {
                this.onAdReady(isReady);
            }, null));
            this.ad.AutoRefresh();
            this.AddEventListener("FREE_GOLD_GET", delegate (object o)
            {
                this.refreshAmount();
            });
            this.refreshAmount();
        }

        private void refreshAmount()
        {
            this.amount = ((this.ad != null && this.ad.isReady) ? PlayerFreeGold.inst.GetAmount() : new LargeNum(0UL));
            this.GetChild("amount").text = "x" + LargeNum.ToShortString(this.amount);
            // onRefresh is delayed by 0.1 and reads this.amount at that moment, so it gets the
            // newest value when refreshes happen close together.
            this.doOnce(0.1f, delegate (object o)
            {
                this.onRefresh?.Invoke(this.amount);
            }, null);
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
            // Grants the amount from the last refresh, which is zero if the ad was not ready then.
            new CongratulationWin(CongratulationItemType.GOLD, this.amount, null, null);
            PlayerData.me.AddGold(this.amount);
            PlayerFreeGold.inst.DoGet();
        }

        private Callback<LargeNum> onRefresh;

        /// <summary>
        /// Starts at zero until the constructor's first refreshAmount sets it.
        /// </summary>
        private LargeNum amount = new LargeNum(0UL);
    }
}
