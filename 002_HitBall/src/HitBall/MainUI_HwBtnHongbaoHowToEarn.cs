/*
 * Overseas help button that opens HwHongbao_HowToEarnWin. It checks every second and is shown only
 * while cash points are enabled in the overseas version.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class MainUI_HwBtnHongbaoHowToEarn : BaseComponent
    {
        public MainUI_HwBtnHongbaoHowToEarn(GObject obj) : base(obj)
        {
            obj.onClick.Set(() =>
            {
                new HwHongbao_HowToEarnWin();
            });

            checkVisible();
        }

        void checkVisible()
        {
            bool visible = PlayerCashPoint.isEnabled && GameCtrl.isOverSeaVersion;
            SetVisible( visible);

            doOnce(1, checkVisible);
        }
    }
}
