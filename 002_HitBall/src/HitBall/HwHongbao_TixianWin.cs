/*
 * Overseas withdrawal window that shows cashTotal in USD with two decimals. The cash-out button
 * only shows a three-second tip about the 30 USD minimum.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbao_TixianWin : BaseWindow
    {
        GTextField txtAmount;

        public HwHongbao_TixianWin()
        {
            createUI_TopTop("HitBall", "HwHongbaoTixianWinUI", onUIComlete, true, false, false);
        }

        public void onUIComlete()
        {
            GetChild("win/btnClose").onClick.Set(Close);
            GetChild("btnCashOut").onClick.Set(onClickCashOut);

            txtAmount = GetChild("amount").asTextField;
            txtAmount.text = string.Format("{0:F2}[size=35]USD[/size]", PlayerCashPoint.inst.cashTotal);
        }


        void onClickCashOut()
        {
            // No withdrawal happens here; only the tip is shown.
            new TipFloatWin("Must reach 30 USD!", 3f);
        }
    }
}
