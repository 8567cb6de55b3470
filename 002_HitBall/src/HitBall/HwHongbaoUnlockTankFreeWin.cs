/*
 * Overseas tank-merge packet with no ad slot, so the no-ad button is shown. Opening credits
 * through AddCashByUnlockTank, and the window opens itself two seconds after the UI loads.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbaoUnlockTankFreeWin : HwHongbao_CollectWin
    {
        public HwHongbaoUnlockTankFreeWin(float cash, Callback<bool> onClose = null)
               : base(cash, null, onClose)
        {

        }


        public override void onUIComlete()
        {
            base.onUIComlete();

            onOpened = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByUnlockTank(_cash);
            };

            txtTipAD.text = "";
            txtTipMsg.text = "合成新坦克可获得红包";

            doOnce(2, Open);
        }
    }
}
