/*
 * Overseas normal-stage packet with ad slot "js_new". Opening credits through AddCashByNormalMode,
 * and the tip text says that clearing a stage earns a packet.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbaoStageNormalWin : HwHongbao_CollectWin
    {
        public HwHongbaoStageNormalWin(float cash, Callback<bool> onClose)
               : base(cash, "js_new", onClose)
        {

        }

        public override void onUIComlete()
        {
            base.onUIComlete();

            onOpened = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByNormalMode(_cash);
            };

            txtTipMsg.text = "通关可获得红包";
        }
    }
}
