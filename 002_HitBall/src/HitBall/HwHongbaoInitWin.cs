/*
 * Overseas newcomer packet: a collect window for PlayerCashPoint.INIT_CASH with no ad slot. Its
 * tips are cleared and it opens itself two seconds after the UI loads.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbaoInitWin : HwHongbao_CollectWin
    {
        public HwHongbaoInitWin(Callback<bool> callback)
               : base(PlayerCashPoint.INIT_CASH, null, callback)
        {

        }


        public override void onUIComlete()
        {
            base.onUIComlete();

            txtAmount.text = "新人红包";
            txtTipAD.text = "";
            txtTipMsg.text = "";

            doOnce(2, Open);
        }
    }
}
