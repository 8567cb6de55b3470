/*
 * Builds the top-right button group. It attaches several hongbao and cash-point child components
 * plus two level-gated buttons, one for Choujiang and one for the lab. The lab button drops its
 * level gate when LAB_ACTIVATED arrives, or right away at construction if the lab robot is already
 * unlocked. showButtonsOnLevelUp refreshes both tip marks and hides the Choujiang button when
 * GameCtrl has it disabled.
 */
using UnityEngine;
using FairyGUI;

namespace HitBall
{
    public class MainUI_BtnsRightTop : BaseComponent
    {
        const int SPACE_HEIGHT = 20;
        GButton btnLvCheng;

        public MainUI_BtnsRightTop(GObject obj) : base(obj)
        {
            btnLvCheng=GetChild("btnLvCheng").asButton;
            btnLvCheng.onClick.Set(() => { new LvChengWin(); });
            AddComp(new MainUI_BtnLingHongbao( GetChild("btnHongbao")));
            AddComp(new MainUI_BtnCashPoint(GetChild("CashPoint")));
            AddComp(new MainUI_HwBtnHongbaoTask(GetChild("btnHwHongbaoTask")));
            AddComp(new MainUI_HwBtnHongbaoBalance(GetChild("btnHwHongbaoBalance")));
            btnChoujiang = this.AddComp(new ButtonNeedUserLevel(GetChild("btnChoujiang"), onClickChoujiang,PlayerChouJiang.NEED_LEVEL));
            btnLab = this.AddComp(new ButtonNeedUserLevel(GetChild("btnLab"), onClickLab, PlayerLab.NEED_LEVEL));

            // Must come after btnChoujiang and btnLab are assigned, since it uses both.
            showButtonsOnLevelUp();

            AddEventListener("LAB_ACTIVATED", onLabActived);
            // Covers activation that happened before this panel existed, when the event could not
            // have been heard.
            if (!PlayerLab.Robot.isLocked)
                onLabActived();
        }
        void onLabActived(object o=null)
        {
            btnLab.CancelNeedLevel();
        }
        public ButtonNeedUserLevel btnChoujiang
        {
            get; private set; 
        }
        public ButtonNeedUserLevel btnLab
        {
            get; private set;
        }
        
        void onClickChoujiang()
        {
            new ChouJiangWin();
        }
        void onClickLab()
        {
            EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);
            new LaboratoryWin();
        }
        public void showButtonsOnLevelUp()
        {
            btnLab.SetTip();
            btnChoujiang.SetTip();
            btnChoujiang.SetVisible(GameCtrl.isChouJiangEnabled);
        }

    }
}
