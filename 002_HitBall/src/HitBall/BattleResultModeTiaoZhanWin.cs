/*
 * Shows the challenge-mode result screen: it records the run, works out diamond and gold rewards
 * in proportion to the chapters cleared, and credits both as soon as the UI is ready. A full clear
 * adds a light effect and the success state, and picks the win interstitial instead of the fail
 * one. The claim button only plays the fly-to-counter animations. A finished rewarded video
 * credits both amounts again before playing the same animations. The gold animation's end, or its
 * absence when there is no gold, sends the player back to the main scene.
 */
using System;
using DG.Tweening;
using Callback_Boolean = System.Action<System.Boolean>;
using EventCallback = System.Action<FairyGUI.EventContext>;


namespace HitBall
{
    public class BattleResultModeTiaoZhanWin : BaseWindow
    {

        private AD_VideoButtion ad;
        private FairyGUI.Controller ctrlAd;

        private AD_Plaque adPlaque;

        private FairyGUI.Controller succ;
        private FairyGUI.Controller state;
        private FairyGUI.GLabel gold;
        private FairyGUI.GLabel diam;

        private PlayerGoldDiam goldDiam;

        private int chapterScore;

        private ulong awardDiamonds;
        private LargeNum awardGolds = new LargeNum();

        public BattleResultModeTiaoZhanWin(int chapterScore)
        {
            this.chapterScore = chapterScore;
            createUI("HitBall", "BattleResultModeTiaoZhanWinUI", onUIComlete, true);
        }

        public void onUIComlete()
        {

            // Success is decided from the raw score before any clamping, and the raw score is the
            // one passed to DoTiaoZhanEnd.
            bool isSuccess = chapterScore >= PlayerModeTiaoZhan.CHAPTER_COUNT;

            PlayerModeTiaoZhan.inst.DoTiaoZhanEnd(chapterScore);

            if (isSuccess)
            {
                showEffectLights();
            }

            succ = view.GetController("succ");
            succ.selectedIndex = isSuccess ? 1 : 0;

            state = view.GetController("state");
            state.selectedIndex = 0;

            // The clamp only affects the rewards, so a score of 0 is paid as if one chapter had
            // been cleared.
            if (chapterScore < 1)
            {
                chapterScore = 1;
            }
            // The fraction of chapters cleared, lowered by FAIL_AWARD_RATE on failure. A full
            // clear gives at least 1.0, and half the chapters on failure gives 0.5 ×
            // FAIL_AWARD_RATE.
            float scale = (chapterScore / (float)PlayerModeTiaoZhan.CHAPTER_COUNT) * (isSuccess ? 1f : PlayerModeTiaoZhan.FAIL_AWARD_RATE);
            
            DOTank tank = DataConfig.GetTank(BattleTank.inst.tankId);
            // Eight victory awards scaled and truncated, so a small scale with a small award can
            // round down to 0 diamonds.
            awardDiamonds = (ulong)(tank.award_Vectory * 8 * scale);
            // Gold is 3600 times the combined base output of all tanks, scaled the same way.
            awardGolds = PlayerData.me.GetAllTankBaseOutput().Multiply(3600 * scale);

            // Index 0 shows the diamond layout and index 1 is used when no diamonds were earned.
            comp.GetController("awardType").selectedIndex = awardDiamonds > 0 ? 0 : 1;

            goldDiam = AddComp<PlayerGoldDiam>(new PlayerGoldDiam(GetChild(mainView, "gold_diam"), true, true));

            ctrlAd = view.GetController("ad");
            ctrlAd.selectedIndex = 0;
            ad = AddComp(new AD_VideoButtion(GetChild("btnPlay"), "activity_mfzs", onAdPlayed, onAdReady));

            diam = GetChild("diam").asLabel;
            diam.title = "x" + awardDiamonds;

            gold = GetChild("gold").asLabel;
            gold.title = "x" + awardGolds.ToShortString();

            // Both rewards are credited on open, before any button, so the claim button only
            // animates them.
            PlayerData.me.AddDiamond(awardDiamonds);
            PlayerData.me.AddGold(awardGolds);

            GetChild("btnGet").onClick.Set(onClickGet);

            adPlaque = AddComp(new AD_Plaque(isSuccess ? "game_win" : "game_fail"));

            // Any WINDOW_OPENED event closes the interstitial.
            AddEventListener("WINDOW_OPENED", closeAD);
        }

        private void closeAD(object o = null)
        {
            if (adPlaque != null)
            {
                adPlaque.CloseAD();
                adPlaque = null;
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
        /// An unfinished video grants nothing. A finished one credits both rewards a second time.
        /// </summary>
        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished)
            {
                return;
            }

            closeAD();

            state.selectedIndex = 1;
            
            PlayerData.me.AddDiamond(awardDiamonds);
            PlayerData.me.AddGold(awardGolds);
            showFlyDiamonds();
            showFlyGolds();
        }

        private void onClickGet()
        {
            closeAD();

            state.selectedIndex = 1;
            showFlyDiamonds();
            showFlyGolds();
        }

        /// <summary>
        /// Closes the interstitial and then leaves exactly as backToMain does.
        /// </summary>
        private void backAfterGet()
        {
            closeAD();
            backToMain();
        }

        private void backToMain()
        {
            CloseImmediate();
            BattleUI.Close();
            GameCtrl.GoMainScene();
        }

        private void showEffectLights()
        {
            var gGraphEffect = GetChild("effect").asGraph;
            // The prefab arrives through a callback. The graph's own display object is then
            // disposed and replaced by a wrapper around the new GameObject, placed 1000 units
            // forward and scaled 160 times.
            GameCtrl.inst.GetEffectPrefab("Effect_congratulation", delegate (UnityEngine.GameObject prefab)
            {
                UnityEngine.GameObject go = UnityEngine.Object.Instantiate(prefab);
                go.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 1000f);
                go.transform.localScale = UnityEngine.Vector3.one * 160f;
                gGraphEffect.displayObject.Dispose();
                gGraphEffect.SetNativeObject(new FairyGUI.GoWrapper(go));
            });
        }

        /// <summary>
        /// Only the diamond counter effect follows this animation, and leaving the screen is left
        /// to showFlyGolds.
        /// </summary>
        private void showFlyDiamonds()
        {
            if (awardDiamonds > 0)
            {
                goldDiam.flyDiamond(GetChild("flyDiam").asLoader, delegate ()
                {
                    goldDiam.ShowEffectDiamond();
                });
            }
        }

        /// <summary>
        /// The one exit of both button paths: after the gold animation and effect, or at once when
        /// there is no gold.
        /// </summary>
        private void showFlyGolds()
        {
            if (awardGolds.LargerThan(0))
            {
                goldDiam.flyGold(GetChild("flyGold").asLoader, delegate ()
                {
                    goldDiam.ShowEffectGold(backToMain);
                });
            }
            else
            {
                backToMain();
            }
        }

    }
}
