/*
 * Overseas level-up packet using ad slot "double_goal_mfzs". Once opened, onOpened adds the amount
 * directly to PlayerCashPoint.inst.cash, and the tip text names leveling up.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbaoNewLevelWin : HwHongbao_CollectWin
    {
        public HwHongbaoNewLevelWin(float cash, Callback<bool> onClose = null)
               : base(cash, "double_goal_mfzs", onClose)
        {

        }


        public override void onUIComlete()
        {
            base.onUIComlete();

            onOpened = (_cash) =>
            {
                PlayerCashPoint.inst.cash += _cash;
            };
            txtTipMsg.text = "升级等级可获得红包";
        }
    }
}
