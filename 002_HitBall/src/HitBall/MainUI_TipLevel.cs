/*
 * Main-screen tip that asks the player to level up for cash. ShowTip shows it while cash points
 * are enabled and the player's level is below DataConfig.LEVEL_COUNT, then hides it after
 * SECONDS_HIDE one-second ticks. The static inst refers to the last instance built, which
 * MainUI__Hongbao calls once the switch enables cash.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class MainUI_TipLevel : BaseComponent
    {
        public static MainUI_TipLevel inst
        {
            get;
            private set;
        }

        public MainUI_TipLevel(GObject obj) : base(obj)
        {
            inst = this;

            this.obj.asLabel.title = GameStrings.Get("tipUpgradeForCash");
            // isShowing is false at this point, so the tip always starts hidden.
            SetVisible(isShowing);
        }

        const int SECONDS_HIDE = 30;
        int count;
        bool isShowing;
        void countDown()
        {
            ++count;
            // After 30 ticks, HideTip ends the chain by returning without scheduling another tick.
            if (count >= SECONDS_HIDE)
            {
                HideTip();
                return;
            }
            doOnce(1, countDown);
        }


        public void ShowTip()
        {
            bool shouldShow = PlayerCashPoint.isEnabled && PlayerData.me.level < DataConfig.LEVEL_COUNT;
            // An unchanged state returns early, so calling ShowTip while the tip is already shown
            // doesn't restart the 30-second count.
            if (isShowing == shouldShow)
                return;
            SetVisible( shouldShow);
            isShowing = shouldShow;
            if (shouldShow)
            {
                count = 0;
                doOnce(1, countDown);

            }
        }

        public void HideTip()
        {
            isShowing = false;
            SetVisible(false);
        }
    }
}
