/*
 * Red-packet window for merging a new tank. It reuses HongbaoCashWin with ad slot "qhb", and Show
 * builds the overseas HwHongbaoUnlockTankWin instead when GameCtrl.isOverSeaVersion is set.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HongbaoUnlockTankWin : HongbaoCashWin
    {
        public static void Show(float cash, Callback<bool> onClose = null)
        {
            if (GameCtrl.isOverSeaVersion)
                new HwHongbaoUnlockTankWin(cash, onClose);
            else
                new HongbaoUnlockTankWin(cash, onClose);
        }

        public HongbaoUnlockTankWin(float cash, Callback<bool> onClose = null) : base(cash, "qhb", onClose)
        {

        }

        public override void onUIComlete()
        {
            base.onUIComlete();

            // Assigned after base.onUIComlete returns, so it only applies if the base invokes
            // onOpened later than that call.
            onOpened = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByUnlockTank(_cash);
            };

            // Fixed Chinese tip saying that merging a new tank earns a red packet.
            txtTipMsg.text = "合成新坦克可获得红包";
        }
    }
}
