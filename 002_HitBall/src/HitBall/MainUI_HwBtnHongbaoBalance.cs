/*
 * Overseas balance button, refreshed every second. It is visible only when cash points are enabled
 * in the overseas version and cash can be got. It shows cashTotal with two decimals and opens
 * HwHongbao_TixianWin on click.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class MainUI_HwBtnHongbaoBalance : BaseComponent
    {
        public static MainUI_HwBtnHongbaoBalance inst
        {
            get;
            private set;
        }

        float cash = -1;

        GTextField amount;

        public MainUI_HwBtnHongbaoBalance(GObject obj) : base(obj)
        {
            inst = this;

            this.obj.onClick.Set(() =>
            {
                new HwHongbao_TixianWin();
            });

            amount =GetChild("title").asTextField;
            doLoopBegin(1, refresh);
        }

        public void refresh(object o = null)
        {
            bool visible = false;

            if (PlayerCashPoint.isEnabled && GameCtrl.isOverSeaVersion)
            {
                float _cash = PlayerCashPoint.inst.cashTotal;
                visible = PlayerCashPoint.inst.canGetCash();

                if (_cash != cash)
                {
                    // "F2" rounds to two decimals, so 3.456 is shown as "3.46".
                    amount.text = _cash.ToString("F2");
                }
            }

            // Outside the overseas version, or with cash points disabled, the button is hidden and
            // the label is not touched.
            SetVisible(visible);          
        }
    }
}
