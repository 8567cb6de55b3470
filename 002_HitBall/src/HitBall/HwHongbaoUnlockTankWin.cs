/*
 * Overseas tank-merge packet behind ad slot "qhb". Opening after a finished video credits through
 * AddCashByUnlockTank, with a tip about merging a new tank.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbaoUnlockTankWin : HwHongbao_CollectWin
    {
        public HwHongbaoUnlockTankWin(float cash, Callback<bool> onClose = null)
               : base(cash, "qhb", onClose)
        {

        }


        public override void onUIComlete()
        {
            base.onUIComlete();

            onOpened = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByUnlockTank(_cash);
            };

            txtTipMsg.text = "合成新坦克可获得红包";
        }
    }
}
