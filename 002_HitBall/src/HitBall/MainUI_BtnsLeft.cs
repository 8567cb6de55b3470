/*
 * Controls a left-side panel that moves between hidden and shown through the "state" controller:
 * the slider button shows it, and the background or left button hide it. The slider, time and sign
 * buttons are level-gated components, and the slider's tip mark is lit when either the sign or
 * time button has one. A shake transition replays on itself until today's sign-in is done.
 */
using UnityEngine;
using FairyGUI;
using DG.Tweening;

namespace HitBall
{
    public class MainUI_BtnsLeft : BaseComponent
    {
        FairyGUI.Controller state;

        public MainUI_BtnsLeft(GObject obj) : base(obj)
        {
            state = comp.GetController("state");
            GetChild("bg").onClick.Set(hideMe);
            GetChild("btnLeft").onClick.Set(hideMe);
            btnLvCheng=GetChild("btnLvCheng").asButton;
            btnLvCheng.onClick.Set(() => { new LvChengWin(); });

            btnSlider = AddComp(new ButtonNeedUserLevel(GetChild("btnSlider"),showMe,0));
            btnTime = AddComp(new ButtonNeedUserLevel(GetChild("btnTime"), onClickTime, DataConfig.TIME_ITEM_NEED_LEVEL));
            btnSign = AddComp(new ButtonNeedUserLevel(GetChild("btnSign"), () => { new SignWin(); },0));

            AddComp(new MainUI_HwBtnHongbaoHowToEarn(GetChild("btnHwHowToEarn")));
        
            showButtonsOnLevelUp();

            shakeSign();
        }
        void onClickTime()
        {
            showTipMark();
            new ShopTimeItemWin();
        }

        void showMe()
        {
            state.selectedIndex = 1;
        }

        void hideMe()
        {
            state.selectedIndex = 0;
        }
        void showTipMark()
        {
            btnSign.SetTip(!PlayerSignIn.inst.signedToday);
            // Must run after the sign tip is set, since it reads btnSign's tip mark.
            btnSlider.SetTip(btnSign.tipMark.visible || btnTime.tipMark.visible);
        }
        ButtonNeedUserLevel btnSlider, btnTime, btnSign;
        GButton btnLvCheng;
        public void showButtonsOnLevelUp()
        {
            btnTime.SetTip();
            showTipMark();
        }
        void shakeSign()
        {
            if (!PlayerSignIn.inst.signedToday)
            {
                // Passing shakeSign as the completion callback makes the transition loop, and each
                // pass checks signedToday again; once signed, the tip marks are refreshed instead.
                comp.GetTransition("shakeSign").Play(shakeSign);
                return;
            }
            showTipMark();
        }
    }
}
