/*
 * Overseas help window on how to earn; it only loads its UI and wires the close button to Close.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class HwHongbao_HowToEarnWin : BaseWindow
    {
        public HwHongbao_HowToEarnWin()
        {
            createUI_TopTop("HitBall", "HwHongbaoHowToEarnWinUI", onUIComlete, true, false, false);
        }

        public void onUIComlete()
        {
            GetChild("win/btnClose").onClick.Set(Close);
        }
    }
}
