/*
 * Failure result window. When its UI is built, it reports the chapter as not passed, together with
 * the battle's skill and revive counts, plays the defeat sound and wires the back and play
 * buttons. A banner ad is shown once the open animation has finished. An interstitial is added
 * only when the level's ad config allows it. Both ads are closed and dropped before the window is
 * left, or when a WINDOW_OPENED event arrives.
 */
using UnityEngine;
using FairyGUI;

namespace HitBall
{
    public class BattleResultFailWin : BaseWindow
    {
        AD_YuanSheng adYansheng;
        AD_Plaque adPlaque;

        public BattleResultFailWin()
        {
            createUI("HitBall", "BattleResultFailWinUI", onUIComlete, showOpenAnimation: true, showCloseAnimation: true, closeByBg: true, callbackOpenAnimShowed: showYuanshengAd);
        }

        public void onUIComlete()
        {
            GameTJ.Chapter_Finish(BattleCtrl.inst.chapterId, false, BattleCtrl.inst.useSkillCount, BattleCtrl.inst.reliveCount);
            BattleCtrl.inst.checkPerffectWhileResult();
            GameCtrl.PlayShortSound("Sound_defeat");

            GetChild("btnBack").onClick.Set(onClickBack);
            // A tap on the background (closeByBg) leaves as btnBack does.
            mask.onClick.Set(onClickBack);
            GetChild("btnPlay").onClick.Set(onClickPlay);
            GetChild("btnPlay").visible = GameCtrl.isChouJiangEnabled;
            adYansheng = AddComp(new AD_YuanSheng(GetChild("bannerAD"), "yuans"));
            if(ADUtils.IsAdBeOpenInLevel("level_fail", BattleCtrl.inst.levelId))
            {
                adPlaque = AddComp(new AD_Plaque("level_fail"));
            }
            AddEventListener("WINDOW_OPENED", closeAD);
            MainUI_FreeTrial.needCheckFreeAmmo = true;
        }

        private void closeAD(object o = null)
        {
            adYansheng?.CloseAD();
            // Both fields are cleared, so a later call from the event or a button finds nothing to
            // close.
            adYansheng = null;

            adPlaque?.CloseAD();
            adPlaque = null;
        }

        private void showYuanshengAd()
        {
            adYansheng?.ShowAD();
        }

        private void onClickPlay()
        {
            closeAD();
            Close();
            new ChouJiangWin(true);
        }
        private void onClickBack()
        {
            // The close animation is turned off so the window is gone before the main scene is
            // loaded.
            showCloseAnimation = false;
            closeAD();
            Close();
            BattleUI.Close();
            GameCtrl.GoMainScene();
        }        
    }
}
