/*
 * Overseas packet for an endless-mode new record, using ad slot "award_video". Opening credits
 * through AddCashByEndlessModeResult, and the tip text mentions reaching a new record.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbaoStageEndlessResultWin : HwHongbao_CollectWin
    {
        public HwHongbaoStageEndlessResultWin(float cash, Callback<bool> onClose)
               : base(cash, "award_video", onClose)
        {
        }

        public override void onUIComlete()
        {
            base.onUIComlete();

            onOpened = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByEndlessModeResult(_cash);
            };

            txtTipMsg.text = "达到新纪录可获得红包";
        }
    }
}
