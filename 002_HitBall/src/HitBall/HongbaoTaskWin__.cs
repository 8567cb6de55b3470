/*
 * Shows a small cash window whose withdraw button is enabled only once the player's unlocked tank
 * reaches HongbaoData.UnlockTankId. Clicking the button closes the window and opens the withdrawal
 * flow.
 */
using DG.Tweening;
using FairyGUI;
using UnityEngine;


namespace HitBall
{
    public class HongbaoTaskWin__ : BaseWindow
    {
        GButton btnTixian;

        public HongbaoTaskWin__()
        {
            createUI_TopTop("HitBall", "HongbaoTaskWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            GetChild("btnClose").onClick.Set(Close);
            btnTixian = GetChild("btnTixian").asButton;
            btnTixian.enabled = PlayerData.me.unlockTankId >= HongbaoData.UnlockTankId;
            btnTixian.onClick.Set(onClickTixian);
        }

        void onClickTixian()
        {
            Close();
            HongbaoTixianWin.Show();
        }
    }
}
