/*
 * Offers a timed buff for diamonds or for a finished video ad, and shows the buff's current
 * progress. The buy button is re-evaluated every second and whenever player info changes. Either
 * purchase path sets the buff active, shows a success tip and closes through doClose, which also
 * closes the ad load message.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class SpeedWin : BaseWindow
    {
        ItemBuffZengYi buff = ItemBuffZengYi.inst;
        AD_VideoButtion ad;
        GButton btnBuy;
        GProgressBar progress;

        private AD_LoadMsg adYuans;
        Controller ctrlAd;

        public SpeedWin()
        {
            this.createUI("HitBall", "SpeedWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            this.GetChild("win/btnClose").onClick.Set(doClose);
            this.GetChild("desc").text = buff.desc;
            this.GetChild("times").text = "x" + buff.rateZengYi;
            progress = this.GetChild("value").asProgress;
            btnBuy   = this.GetChild("btnBuy").asButton;
            btnBuy.title = buff.priceDiamond.ToString();
            btnBuy.onClick.Set(onClickBuy);

            this.ctrlAd = this.view.GetController("ad");
            this.ctrlAd.selectedIndex = 0;
            this.ad = this.AddComp(new AD_VideoButtion(this.GetChild("btnPlay"), "fast_mfzs", onAdPlayed, onAdReady));

            AddEventListener("PLAYER_INFO_UPDATED", refresh);
            // The window refreshes on a 1 interval and on player updates, and refresh is also
            // called right away below.
            doLoopBegin(1, refresh);
            refresh();

            this.adYuans = this.AddComp(
                new AD_LoadMsg(this.GetChild(this.mainView, "ad")
                , true, "load_msg"));
        }

        private void doClose()
        {
            this.adYuans?.CloseAD();
            this.Close();
        }

        void refresh(object data = null)
        {
            // With max set to 1, GetProgress is shown as a fraction of the full bar.
            progress.max = 1;
            progress.value = buff.GetProgress();

            var canUseLevel = PlayerData.me.level >= buff.needLevel;
            var hasDiamond = !PlayerData.me.diamond.LitterThan(buff.priceDiamond);
            // Buying needs both the level requirement and enough diamonds. For example, a price of
            // 50 with 49 diamonds disables the button.
            btnBuy.enabled = canUseLevel && hasDiamond;
        }

        public void onClickBuy()
        {
            buff.actived = true;
            PlayerData.me.DelDiamond(buff.priceDiamond);
            new TipFloatWin(GameStrings.BuySuccess);
            doClose();
        }

        private void onAdReady(bool isReady)
        {
            if (!isReady) return;

            this.ctrlAd.selectedIndex = 1;
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished) return;

            // The ad path activates the buff without deducting diamonds.
            buff.actived = true;
            new TipFloatWin(GameStrings.BuySuccess);
            doClose();
        }
    }
}
