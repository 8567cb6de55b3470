/*
 * Overseas task-reward packet with no ad and no close callback. It sets no onOpened handler and
 * opens itself one second after load.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbaoTaskCashWin : HwHongbao_CollectWin
    {
        public HwHongbaoTaskCashWin(float cash)
               : base(cash, null)
        {

        }


        public override void onUIComlete()
        {
            base.onUIComlete();

            txtTipAD.text = "";
            txtTipMsg.text = "完成任务可获得红包";

            doOnce(1, Open);
        }
    }
}
