/*
 * Shows the result screen after a chapter is cleared. It counts the finished chapter, credits the
 * current tank's victory diamonds at once, and sets up the claim button, a rewarded video worth
 * three times the award, a banner ad and, for levels that allow it, an interstitial. It also opens
 * a tip window for any newly unlocked journey. The claim button opens a congratulation window for
 * the base award. A finished video credits twice the award more and shows three times it. Either
 * window's callback closes this screen and returns to the main scene.
 */
using System;
using DG.Tweening;
using Callback_Boolean = System.Action<System.Boolean>;
using EventCallback = System.Action<FairyGUI.EventContext>;

namespace HitBall
{
    public class BattleResultSuccWin : BaseWindow
    {

        private AD_VideoButtion ad;
        private FairyGUI.Controller ctrlAd;

        private AD_YuanSheng adYansheng;

        private AD_Plaque adPlaque;

        private FairyGUI.Controller state;
        private FairyGUI.GLabel gold;
        private FairyGUI.GLabel diam;

        private FairyGUI.GButton btnGet;

        /// <summary>
        /// Snapshot of the diamond balance taken before the award is credited, passed to each
        /// congratulation window.
        /// </summary>
        private LargeNum diamonCount;

        private PlayerGoldDiam goldDiam;

        /// <summary>
        /// Exactly the current tank's award_Vectory, with no score scaling.
        /// </summary>
        private uint awardDiamonds;

        private bool skipPlaqueAD;

        public BattleResultSuccWin(bool skipPlaqueAD = false)
        {
            this.skipPlaqueAD = skipPlaqueAD;
            createUI("HitBall", "BattleResultSuccWinUI", onUIComlete, true, true, true, showYuanshengAd);
        }

        public void onUIComlete()
        {
            // Counted on every open of this screen, since finishChapter is bumped here rather than
            // on claim.
            BattleCtrl.inst.checkPerffectWhileResult();
            PlayerData.me.finishChapter++;

            state = view.GetController("state");
            state.selectedIndex = 0;
            
            DOTank tank1 = DataConfig.GetTank(1);
            DOTank tankCurrent = DataConfig.GetTank(BattleTank.inst.tankId);

            awardDiamonds = tankCurrent.award_Vectory;

            btnGet = GetChild("btnGet").asButton;
            btnGet.onClick.Set(onClickGet);
            btnGet.title = "x" + awardDiamonds;
            // The caption shows how far the current tank's award exceeds tank 1's.
            btnGet.GetChild("add").text = string.Format(GameStrings.Get("fmtBattleSuccTankAward"), (tankCurrent.award_Vectory - tank1.award_Vectory));

            goldDiam = AddComp<PlayerGoldDiam>(new PlayerGoldDiam(GetChild(mainView, "gold_diam")));

            ctrlAd = view.GetController("ad");
            ctrlAd.selectedIndex = 0;
            ad = AddComp(new AD_VideoButtion(GetChild("btnPlay"), "level_win_mfzs", onAdPlayed, onAdReady));

            ad.SetTitle("x" + (awardDiamonds * 3));

            gold = GetChild("gold").asLabel;
            diam = GetChild("diam").asLabel;
            gold.visible = false;
            diam.title = "x" + awardDiamonds;
            diam.visible = true;
            // The diamond label is centred horizontally because the gold label beside it is
            // hidden.
            diam.x = (comp.width - diam.width) / 2;

            diamonCount = new LargeNum(PlayerData.me.diamond);

            // Credited on open, after the balance snapshot, so the claim path adds nothing
            // further.
            PlayerData.me.AddDiamond(awardDiamonds);

            adYansheng = AddComp(new AD_YuanSheng(GetChild("bannerAD"), "yuans"));

            // The interstitial only exists when the level allows it, so adPlaque can stay null and
            // closeAD skips it.
            if (ADUtils.IsAdBeOpenInLevel("level_win", BattleCtrl.inst.levelId))
            {
                adPlaque = AddComp(new AD_Plaque("level_win", !skipPlaqueAD));
            }

            AddEventListener("WINDOW_OPENED", closeAD);

            //检测是否有新旅程解锁
            MainUI_FreeTrial.needCheckFreeLvCheng = true;
            PlayerLvCheng.Info unlockLvCheng = PlayerLvCheng.inst.GetTipUnlock();
            if (unlockLvCheng != null)
            {
                new NewLvChengWin(unlockLvCheng);
                // The tip is marked as given after its window opens, so GetTipUnlock should not
                // return the same journey again.
                PlayerLvCheng.inst.DoGiveTip(unlockLvCheng.id);
            }
        }

        private void closeAD(object o = null)
        {
            if (adYansheng != null)
            {
                adYansheng.CloseAD();
                adYansheng = null;
            }
            if (adPlaque != null)
            {
                adPlaque.CloseAD();
                adPlaque = null;
            }
        }

        private void showYuanshengAd()
        {
            if (adYansheng != null)
            {
                adYansheng.ShowAD();
            }
        }

        private void onAdReady(bool isReady)
        {
            if (!isReady)
            {
                return;
            }
            ctrlAd.selectedIndex = 1;
        }

        /// <summary>
        /// Shows the total of the base award plus two more. For example, an award of 10 shows 30
        /// and credits 20 more, on top of the 10 added on open.
        /// </summary>
        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished)
            {
                return;
            }

            closeAD();

            state.selectedIndex = 1;
            uint addDiamonds = awardDiamonds + awardDiamonds * 2;
            new CongratulationWin(CongratulationItemType.DIAMOND, addDiamonds, diamonCount, delegate(CongratulationItemType t, ulong v) { backToMain(); });
            PlayerData.me.AddDiamond(awardDiamonds*2);
        }

        private void onClickGet()
        {
            closeAD();

            state.selectedIndex = 1;
            uint addDiamonds = awardDiamonds;
            new CongratulationWin(CongratulationItemType.DIAMOND, addDiamonds, diamonCount, delegate (CongratulationItemType t, ulong v)  { backToMain(); });
        }

        private void backAfterGet()
        {
            closeAD();
            backToMain();
        }

        /// <summary>
        /// Closes with the close animation turned off, then tears down the battle UI and loads the
        /// main scene.
        /// </summary>
        private void backToMain()
        {
            showCloseAnimation = false;
            Close();
            BattleUI.Close();
            GameCtrl.GoMainScene();
        }

    }
}
