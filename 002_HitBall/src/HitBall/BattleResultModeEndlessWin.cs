/*
 * Shows the endless-mode result screen and credits its reward as soon as the UI finishes loading.
 * The constructor stores the score, the new-record flag and the interstitial option, then
 * onUIComlete records the run's end. It picks a diamond reward when the score reaches 5 or more,
 * or a gold reward otherwise, credits it at once, and labels the claim button and the
 * rewarded-video button. Claiming only opens a congratulation window, while a finished video
 * credits the same amount a second time. Both paths close the banner and interstitial ads first
 * and end in backToMain.
 */
using System;
using DG.Tweening;
using Callback_Boolean = System.Action<System.Boolean>;
using EventCallback = System.Action<FairyGUI.EventContext>;


namespace HitBall
{
    public class BattleResultModeEndlessWin : BaseWindow
    {

        private AD_VideoButtion ad;
        private FairyGUI.Controller ctrlAd;

        private AD_YuanSheng adYansheng;
        private AD_Plaque adPlaque;

        private FairyGUI.Controller state;
        private FairyGUI.GLabel gold;
        private FairyGUI.GLabel diam;

        private FairyGUI.Controller ctrlAwardType;
        private FairyGUI.GButton btnGet;
        private FairyGUI.GButton btnPlay;

        private PlayerGoldDiam goldDiam;

        /// <summary>
        /// Starts as an empty LargeNum so the field is set even when the diamond branch runs and
        /// never assigns it.
        /// </summary>
        private LargeNum awardGolds = new LargeNum();

        private int chapterScore;

        private bool isNewScore;

        private bool skipPlaqueAD;

        /// <summary>
        /// Stays 0 when the gold branch runs, and onClickGet and onAdPlayed test it to tell which
        /// reward was given.
        /// </summary>
        private uint awardDiamonds;

        public BattleResultModeEndlessWin(int chapterScore, bool isNewScore, bool skipPlaqueAD = false)
        {
            this.chapterScore = chapterScore;
            this.isNewScore = isNewScore;
            this.skipPlaqueAD = skipPlaqueAD;
            // showYuanshengAd is handed to createUI as a callback, and it does nothing until
            // onUIComlete has created adYansheng.
            createUI("HitBall", "BattleResultModeEndlessWinUI", onUIComlete, true, true, true, showYuanshengAd);
        }

        public void onUIComlete()
        {

            PlayerModeEndless.inst.DoModeEnd(chapterScore);

            goldDiam = AddComp<PlayerGoldDiam>(new PlayerGoldDiam(GetChild(mainView, "gold_diam")));

            GetChild("newScoreTip").visible = isNewScore;

            state = view.GetController("state");
            state.selectedIndex = 0;
            
            gold = GetChild("gold").asLabel;
            diam = GetChild("diam").asLabel;
            gold.visible = false;
            diam.visible = false;

            // Integer division, so scores 0 to 4 give 0 chests and the gold branch, and a score of
            // 12 gives 2 chests.
            int chests = chapterScore / 5;
            view.GetController("awardType").selectedIndex = chests > 0 ? 1 : 0;

            ctrlAd = view.GetController("ad");
            ctrlAd.selectedIndex = 0;
            btnPlay = GetChild("btnPlay").asButton;
            ad = AddComp(new AD_VideoButtion(btnPlay, "pass_mfzs", onAdPlayed, onAdReady));

            btnGet = GetChild("btnGet").asButton;
            btnGet.onClick.Set(onClickGet);

            if (chests > 0)
            {
                // Each chest adds half of the tank's victory award: 1 chest gives 0.5 and 2 chests
                // give 1.0.
                float addScale = chests * 0.5f;

                DOTank tank1 = DataConfig.GetTank(1);
                DOTank tankCurrent = DataConfig.GetTank(BattleTank.inst.tankId);

                awardDiamonds = tankCurrent.award_Vectory;

                // The bonus over tank 1 is scaled the same way and is used only for the "add"
                // caption on the claim button.
                uint add = tankCurrent.award_Vectory - tank1.award_Vectory;
                add = (uint)(add * addScale);

                // Truncated to a whole number. For example, an award_Vectory of 20 with 1 chest
                // gives 10 diamonds.
                awardDiamonds = (uint)(awardDiamonds * addScale);

                if (isNewScore)
                {
                    DOEndless doEndless = DataConfig.GetEndless(chapterScore);
                    // A new record adds the endless table's diamond bonus for this score, or
                    // nothing when the table has no row for it.
                    awardDiamonds += doEndless == null ? 0 : doEndless.award_diamond;
                }

                btnGet.title = "x" + awardDiamonds;
                btnGet.GetChild("add").text = string.Format(GameStrings.Get("fmtBattleSuccTankAward"), add);

                ad.SetTitle("x" + (awardDiamonds * 2));

                // Credited here, before the player presses anything, so closing by either button
                // keeps this amount.
                PlayerData.me.AddDiamond(awardDiamonds);

                diam.title = "x" + awardDiamonds;
                diam.visible = true;
            }
            else
            {
                // The gold reward is ten times the combined base output of all tanks, with no
                // chest scaling.
                awardGolds = PlayerData.me.GetAllTankBaseOutput().Multiply(10);

                btnGet.title = "x" + awardGolds.ToShortString();
                btnGet.GetChild("add").text = string.Format(GameStrings.Get("fmtBattleSuccTankAward"), 0);

                ad.SetTitle("x" + new LargeNum(awardGolds).Multiply(2).ToShortString());

                PlayerData.me.AddGold(awardGolds);

                gold.title = "x" + awardGolds.ToShortString();
                gold.visible = true;
            }

            adYansheng = AddComp(new AD_YuanSheng(GetChild("bannerAD"), "yuans"));
            adPlaque = AddComp(new AD_Plaque("game_keep", !skipPlaqueAD));

            // Any WINDOW_OPENED event closes this screen's banner and interstitial ads.
            AddEventListener("WINDOW_OPENED", closeAD);
        }

        /// <summary>
        /// Each ad is closed once and its field set to null, so later calls skip it and
        /// showYuanshengAd stops showing the banner.
        /// </summary>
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

        /// <summary>
        /// The ad controller only moves to index 1 when the video is ready, and a not-ready report
        /// leaves it as it is.
        /// </summary>
        private void onAdReady(bool isReady)
        {
            if (!isReady)
            {
                return;
            }
            ctrlAd.selectedIndex = 1;
        }

        /// <summary>
        /// An unfinished video grants nothing and leaves the screen open.
        /// </summary>
        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished)
            {
                return;
            }

            closeAD();

            state.selectedIndex = 1;
            
            if (awardDiamonds > 0)
            {
                // The window shows twice the reward, but only one more award is credited because
                // the first was already added in onUIComlete.
                new CongratulationWin(CongratulationItemType.DIAMOND, (ulong)(awardDiamonds * 2), delegate (CongratulationItemType t, ulong v) { backToMain(); });
                PlayerData.me.AddDiamond(awardDiamonds);
            }
            else
            {
                new CongratulationWin(CongratulationItemType.GOLD, new LargeNum(awardGolds).Multiply(2), delegate (CongratulationItemType t, LargeNum v) { backToMain(); });
                PlayerData.me.AddGold(awardGolds);
            }
        }

        private void onClickGet()
        {
            closeAD();

            state.selectedIndex = 1;
            if (awardDiamonds > 0)
            {
                new CongratulationWin(CongratulationItemType.DIAMOND, awardDiamonds, delegate (CongratulationItemType t, ulong v) { backToMain(); });
            }
            else
            {
                new CongratulationWin(CongratulationItemType.GOLD, awardGolds, delegate (CongratulationItemType t, LargeNum v) { backToMain(); });
            }
        }

        private void backAfterGet()
        {
            closeAD();
            backToMain();
        }

        /// <summary>
        /// The window is closed without animation before the battle UI is torn down and the main
        /// scene is loaded.
        /// </summary>
        private void backToMain()
        {
            CloseImmediate();
            BattleUI.Close();
            GameCtrl.GoMainScene();
        }

    }
}
