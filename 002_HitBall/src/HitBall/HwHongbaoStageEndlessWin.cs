/*
 * Overseas endless-stage packet with ad slot "level_continue". It passes "HB_next" as uiBtnOpened,
 * which hides the need tip once opened, and credits through AddCashByEndlessMode. It also requests
 * two effect prefabs without a callback.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbaoStageEndlessWin : HwHongbao_CollectWin
    {
        public HwHongbaoStageEndlessWin(float cash, Callback<bool> callback)
               : base(cash, "level_continue", callback, "HB_next")
        {

        }

        public override void onUIComlete()
        {
            base.onUIComlete();

            onOpened = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByEndlessMode(_cash);
            };

            txtTipMsg.text = "通关可获得红包";
            GameCtrl.inst.GetEffectPrefab("HB_kai_next");
            GameCtrl.inst.GetEffectPrefab("HB_next");
        }
    }
}
