/*
 * Plays battles through the host's text commands and its screen dump, with each test body run
 * under Isolated.Run on a fresh temporary save so that no static state carries over between tests.
 * Saves are seeded with Prefs before Host.Boot. BattleScene.Use is called before the boot so that
 * the hand-built scene and each chapter's goal exist when the battle loads. Run fails on a refused
 * command, and See and NotSee search the dump for plain substrings. Clear ends a chapter with a
 * win and Spend ends it by running out of shots; each leaves the next window or chapter ready for
 * the step that follows.
 */
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    // Battles run on the scene BattleScene builds by hand (scenes are not written); hits are sent as the physics would.
    public class BattleTests
    {
        /// <summary>
        /// Click commands for the two main-screen start buttons and the battle's shoot button,
        /// which most tests use.
        /// </summary>
        const string Start = "click Sprite/MainUI/btnStartGame/btnStart", Endless = "click Sprite/MainUI/btnStartGame/btnEndless",
            Shoot = "click Sprite/BattleUI/shoot";

        /// <summary>
        /// A refused command fails the test here; where a refusal is the expected outcome, the
        /// tests call Host.Command themselves and assert false.
        /// </summary>
        static void Run(string command) => Assert.True(Host.Command(command));
        /// <summary>
        /// This is a substring search over the whole dump, so a partial line such as "\"1:59:5"
        /// matches whatever seconds digit follows.
        /// </summary>
        static void See(string text) => Assert.Contains(text, Host.Screen());
        static void NotSee(string text) => Assert.DoesNotContain(text, Host.Screen());

        // Ints put into the save before the boot, "key=value,...".
        static void Prefs(string save, string ints)
        {
            // Set first so that the PlayerPrefs writes below are made against this save folder,
            // the one later handed to Host.Boot.
            EngineLoop.persistentDataPath = save;
            // Entries are "key=value" pairs joined by commas with no spaces. For example,
            // "level=5,isNewPlayer=0" gives SetInt("level", 5) and SetInt("isNewPlayer", 0). A
            // value that is not an int makes int.Parse throw.
            foreach (string kv in ints.Split(','))
                PlayerPrefs.SetInt(kv.Split('=')[0], int.Parse(kv.Split('=')[1]));
            // Written out before the boot so the game finds the values when it starts.
            PlayerPrefs.Save();
        }

        // The goal falls onto the ground: the chapter is won, the praise window shows, then the next chapter loads.
        static void Clear()
        {
            // The goal is looked up again on each call, since BattleScene's CHAPTER_LOADED
            // listener gives every chapter a new goal.
            BattleScene.Touch(BattleScene.Goal, BattleScene.ground);
            // Gives the win time to open the praise window that is checked next.
            Run("wait 1.2");
            See("Window/BattleResultGuliWinUI");
            // Lets the next chapter load so that a following Clear finds a new goal; in the
            // normal-level test, subLevelId reads 2 after the first Clear.
            Run("wait 2");
        }

        // Every shot is fired and every ball comes down on the ground.
        static void Spend()
        {
            // Fires until ammoCount reaches 0. The cap of 30 shots means a count that never drops
            // ends in the assertion below instead of looping. A caller that has already fired
            // every shot gets no extra shot here.
            for (int i = 0; i < 30 && BattleCtrl.inst.ammoCount > 0; i++) Run(Shoot);
            Assert.Equal(0, BattleCtrl.inst.ammoCount);
            // In the loss test, the revive window does not show until the balls are landed here,
            // even after every shot is spent and three seconds have passed.
            foreach (BattleAmmo ball in Object.FindObjectsOfType<BattleAmmo>()) BattleScene.Touch(ball.gameObject, BattleScene.ground);
            // Time for the revive window or result window that callers check next.
            Run("wait 3");
        }

        /// <summary>
        /// Each row is "button mode panel": the main-screen button to tap, the mode the BattleUI
        /// reports, and the single chapter-info panel it should show, e.g. "btnTZ 2 chapterInfoTZ".
        /// </summary>
        [Theory]
        [InlineData("btnStart 0 chapterInfo")]
        [InlineData("btnEndless 1 chapterInfoEndless")]
        [InlineData("btnTZ 2 chapterInfoTZ")]
        public void EachButtonReachesTheLoadingWindowAndTheBattleScreen(string button)
        {
            // The lambda captures nothing, as Isolated requires; the row string reaches it as its
            // argument.
            Isolated.Run(arg =>
            {
                string[] b = arg.Split(' ');
                string save = Isolated.NewSave();
                Prefs(save, "level=5,isNewPlayer=0");
                Host.Boot(save);
                // The loading window lives one frame, so the tap goes through the host's own lookup without the command's second.
                Assert.True(Host.Find("Sprite/MainUI/btnStartGame/" + b[0]).Click());
                // The challenge button first opens its own window, and that window's start button
                // is what leads on to loading.
                if (b[0] == "btnTZ")
                {
                    See("Window/TiaoZhanWinUI/win/progress  GTextField  \"0/20\"");
                    Assert.True(Host.Find("Window/TiaoZhanWinUI/win/btnStart").Click());
                }
                // Checked at once, before any wait, while the progress bar stands at 10.
                See("Window/LoadingWinUI/win/progress  GProgressBar  10");
                Run("wait 1");
                See("Sprite/BattleUI  GComponent  [mode=" + b[1] + "]");
                // Exactly one of the three panels is on screen. For the endless row only
                // chapterInfoEndless gives true, and the other two must give false.
                foreach (string panel in new[] { "chapterInfo", "chapterInfoEndless", "chapterInfoTZ" })
                    Assert.Equal(panel == b[2], Host.Screen().Contains("Sprite/BattleUI/" + panel + "  GComponent"));
                NotSee("LoadingWinUI");
                // BattleScene.Use is not called in this test, so the battle scene is not built and
                // no BattleCtrl exists; only the UI side is checked.
                Assert.Null(BattleCtrl.inst);
            }, button);
        }

        [Fact]
        public void NormalLevelIsWonThroughFiveSubChaptersWithGuidesAndRewards()
        {
            Isolated.Run(s =>
            {
                // Registered before the boot so that the scene hook and the goal listener are in
                // place when the battle scene loads.
                BattleScene.Use();
                Host.Boot(s);
                Run(Start);
                // A fresh save starts a normal level with 15 shots. One shot leaves 14 and
                // dismisses the shoot guide, and only then does the chapter panel appear.
                See("Sprite/BattleUI/paodan  GLabel  \"x15\"");
                See("Guide/GuideUI_Battle_Shoot");
                NotSee("Sprite/BattleUI/chapterInfo  GComponent");
                Run(Shoot);
                See("Sprite/BattleUI/paodan  GLabel  \"x14\"");
                NotSee("Guide/GuideUI_Battle_Shoot");
                See("Sprite/BattleUI/chapterInfo/chapter  GTextField  \"1\"");
                Assert.True(PlayerGuide.inst.isGuideDone(6));
                Clear();
                // One win moves the battle from sub-chapter 1 to 2 without leaving the scene.
                Assert.Equal(2, BattleCtrl.inst.subLevelId);
                // A tap on the praise window's background closes it and goes on at once.
                BattleScene.Touch(BattleScene.Goal, BattleScene.ground);
                Run("wait 1.2");
                Run("click Window/BattleResultGuliWinUI/mask");
                NotSee("Window/BattleResultGuliWinUI");
                Assert.Equal(3, BattleCtrl.inst.subLevelId);
                // Two more wins, 3 to 4 and then 4 to 5, reach the last sub-chapter of the level.
                Clear();
                Clear();
                Assert.Equal(5, BattleCtrl.inst.subLevelId);
                See("Guide/GuideUI_Battle_Skill");
                // Energy is full at 100 on reaching sub-chapter 5, which is where the skill guide
                // shows.
                Assert.Equal(100, GameData.GetInt("skillEnergy"));
                // Waits one second before the skill tap that clears the guide.
                Run("wait 1");
                Run("click Sprite/BattleUI/btnSkill");
                NotSee("Guide/GuideUI_Battle_Skill");
                Assert.True(PlayerGuide.inst.isGuideDone(7));
                // The level counts as finished only once sub-chapter 5 is won: finishChapter is
                // still 0 here and reads 1 after the next win.
                Assert.Equal(0, PlayerData.me.finishChapter);
                BattleScene.Touch(BattleScene.Goal, BattleScene.ground);
                Run("wait 4");
                // The success window offers x2 on its get button, and 2 diamonds are already
                // credited before either button is pressed.
                See("Window/BattleResultSuccWinUI/win/btnGet  GButton  \"x2\"");
                Assert.Equal(1, PlayerData.me.finishChapter);
                Assert.Equal("2", PlayerData.me.diamond.ToString());
                // Taking the play button instead leads to a congratulation window of x6, and the
                // balance goes from 2 to 6.
                Run("click Window/BattleResultSuccWinUI/win/btnPlay");
                NotSee("Window/BattleResultSuccWinUI/win/btnGet");
                See("Window/CongratulationWinUI/win/amount  GTextField  \"x6\"");
                Assert.Equal("6", PlayerData.me.diamond.ToString());
                Run("wait 2");
                Run("click Window/CongratulationWinUI/win/btnOK");
                // After OK and three seconds, the battle is gone and the main screen's start
                // button names the next level, with 6 diamonds shown.
                Run("wait 3");
                See("Sprite/MainUI/btnStartGame/btnStart  GButton  \"第2关\"");
                See("Sprite/MainUI/gold_diam/diam  GLabel  \"6\"");
                NotSee("BattleUI");
            }, Isolated.NewSave());
        }

        [Fact]
        public void LossOffersRevivesThenTheFailWindowAndTheLuckyWheelLeadsBack()
        {
            Isolated.Run(s =>
            {
                BattleScene.Use();
                Host.Boot(s);
                Run(Start);
                // Spends all 15 shots by hand, which turns the count label to x0 with its color
                // controller at 1.
                for (int i = 0; i < 15; i++) Run(Shoot);
                See("Sprite/BattleUI/paodan  GLabel  \"x0\"  [color=1]");
                Run("wait 3");
                // The balls have not landed yet, so three seconds pass with no revive window.
                NotSee("BattleResultFuhuoWinUI");
                // Ammo is already 0, so Spend fires nothing here and only lands the balls.
                Spend();
                // The revive window shows 5, and accepting it gives 5 shots and a reliveCount of
                // 1.
                See("Window/BattleResultFuhuoWinUI/win/count  GTextField  \"5\"");
                Run("click Window/BattleResultFuhuoWinUI/win/btnPlay");
                NotSee("BattleResultFuhuoWinUI");
                See("Sprite/BattleUI/paodan  GLabel  \"x5\"");
                Assert.Equal(1, BattleCtrl.inst.reliveCount);
                Spend();
                See("Window/BattleResultFuhuoWinUI");
                // Left untouched for seven seconds, the revive window closes and the fail window
                // takes its place.
                Run("wait 7");
                NotSee("BattleResultFuhuoWinUI");
                // From the fail window, the play button leads to the lucky wheel, whose back
                // button returns to the main screen still on level 1.
                Run("click Window/BattleResultFailWinUI/win/btnPlay");
                See("Window/ChouJiangWinUI");
                Run("click Window/ChouJiangWinUI/btnBack");
                Run("wait 1");
                See("Sprite/MainUI/btnStartGame/btnStart  GButton  \"第1关\"");
                NotSee("BattleUI");
                Assert.Equal(0, PlayerData.me.finishChapter);
            }, Isolated.NewSave());
        }

        [Fact]
        public void FailWindowBackgroundLeavesToTheMainScreen()
        {
            Isolated.Run(s =>
            {
                BattleScene.Use();
                Host.Boot(s);
                Run(Start);
                Spend();
                // Declining the revive with btnGo opens the fail window; tapping its mask instead
                // of a button still leaves the battle.
                Run("click Window/BattleResultFuhuoWinUI/win/btnGo");
                Run("click Window/BattleResultFailWinUI/mask");
                Run("wait 1");
                See("Sprite/MainUI/btnStartGame/btnStart");
                NotSee("BattleUI");
            }, Isolated.NewSave());
        }

        [Fact]
        public void EndlessRevivesOnceKeepsTheBestScoreAndPaysDiamonds()
        {
            Isolated.Run(s =>
            {
                BattleScene.Use();
                Host.Boot(s);
                Run(Endless);
                // Endless mode starts with 10 shots, where a normal level starts with 15.
                See("Sprite/BattleUI/paodan  GLabel  \"x10\"");
                // Each win adds one to the score, so five wins show 5 and mark it as a new best.
                for (int i = 0; i < 5; i++) Clear();
                See("Sprite/BattleUI/chapterInfoEndless/currScore/component  GLabel  \"5\"");
                See("Sprite/BattleUI/chapterInfoEndless  GComponent  [isNew=1]");
                Assert.Equal(5, PlayerModeEndless.inst.chapterScore);
                Spend();
                // The first run-out is revived; after the second, no revive window appears and the
                // endless result shows at once.
                Run("click Window/BattleResultFuhuoWinUI/win/btnPlay");
                Spend();
                NotSee("BattleResultFuhuoWinUI");
                // The result pays x6, and the balance is already 6 before btnGet is tapped.
                See("Window/BattleResultModeEndlessWinUI/win  GComponent  [state=0]  [awardType=1]");
                See("Window/BattleResultModeEndlessWinUI/win/diam  GLabel  \"x6\"");
                Assert.Equal("6", PlayerData.me.diamond.ToString());
                // After btnGet the play button is gone; two seconds later the congratulation
                // window's OK is tapped.
                Run("click Window/BattleResultModeEndlessWinUI/win/btnGet");
                NotSee("Window/BattleResultModeEndlessWinUI/win/btnPlay");
                Run("wait 2");
                Run("click Window/CongratulationWinUI/win/btnOK");
                Run("wait 3");
                // The main screen's endless button now carries the best score of 5.
                See("Sprite/MainUI/btnStartGame/btnEndless  GButton  \"无尽模式 最高5\"");
                See("Sprite/MainUI/gold_diam/diam  GLabel  \"6\"");
            }, Isolated.NewSave());
        }

        [Fact]
        public void ChallengeHasTwoTriesADayAWaitAndAVideoToSkipIt()
        {
            Isolated.Run(s =>
            {
                Prefs(s, "level=5,isNewPlayer=0,planeCount=4,tankPlane1=1");
                BattleScene.Use();
                Host.Boot(s);
                Run("click Sprite/MainUI/btnStartGame/btnTZ");
                // With a try still left, the window has no video button, only btnStart.
                NotSee("Window/TiaoZhanWinUI/win/btnPlay");
                Run("click Window/TiaoZhanWinUI/win/btnStart");
                See("Sprite/BattleUI  GComponent  [mode=2]");
                for (int i = 0; i < 5; i++) Clear();
                // Five wins out of the 20 in the window's "x/20" count fill the bar to 0.25.
                See("Sprite/BattleUI/chapterInfoTZ/progress  GProgressBar  0.25/1");
                Spend();
                // Declining the revive ends the try with succ=0, which still pays x2 and records 5
                // points.
                Run("click Window/BattleResultFuhuoWinUI/win/btnGo");
                See("Window/BattleResultModeTiaoZhanWinUI/win  GComponent  [succ=0]");
                See("Window/BattleResultModeTiaoZhanWinUI/win/diam  GLabel  \"x2\"");
                Assert.Equal("2", PlayerData.me.diamond.ToString());
                Assert.Equal(5, PlayerModeTiaoZhan.inst.chapterScore);
                Run("click Window/BattleResultModeTiaoZhanWinUI/win/btnGet");
                // The gold still flies: the window stays, its buttons gone.
                Assert.False(Host.Command("click Window/BattleResultModeTiaoZhanWinUI/win/btnPlay"));
                Run("wait 3");
                // The main button now shows a countdown; the expected string stops at "1:59:5" so
                // the seconds digit does not matter.
                See("Sprite/MainUI/btnStartGame/btnTZ  GButton  \"1:59:5");
                Run("click Sprite/MainUI/btnStartGame/btnTZ");
                // Reopened, the window offers the video (ad=1), keeps the progress at 5/20 and
                // refuses btnStart.
                See("Window/TiaoZhanWinUI/win  GComponent  [ad=1]");
                See("Window/TiaoZhanWinUI/win/progress  GTextField  \"5/20\"");
                See("Window/TiaoZhanWinUI/win/resetTime  GTextField  \"1:59:5");
                Assert.False(Host.Command("click Window/TiaoZhanWinUI/win/btnStart"));
                // The video button starts a try by itself. After that try is left through pause,
                // the button reads 0/2 and no longer takes a tap.
                Run("click Window/TiaoZhanWinUI/win/btnPlay");
                See("Sprite/BattleUI  GComponent  [mode=2]");
                Run("click Sprite/BattleUI/btnPause");
                Run("click Window/PauseWinUI/win/btnBack");
                Run("wait 1");
                See("Sprite/MainUI/btnStartGame/btnTZ  GButton  \"挑战 0/2\"");
                Assert.False(Host.Command("click Sprite/MainUI/btnStartGame/btnTZ"));
            }, Isolated.NewSave());
        }

        [Fact]
        public void SkillIsArmedByEnergyOrAVideoAndTheBlackHoleSwallowsTheGoal()
        {
            Isolated.Run(s =>
            {
                BattleScene.Use();
                Host.Boot(s);
                Run(Endless);
                // Three rounds of one shot and one win leave the energy at 108 and the button
                // without its dark overlay.
                for (int i = 0; i < 3; i++)
                {
                    Run(Shoot);
                    Clear();
                }
                Assert.Equal(108, GameData.GetInt("skillEnergy"));
                NotSee("Sprite/BattleUI/btnSkill/dark");
                // Arming the skill empties the energy to 0.
                Run("click Sprite/BattleUI/btnSkill");
                Assert.True(BattleCtrl.inst.isUseSkill);
                Assert.Equal(0, GameData.GetInt("skillEnergy"));
                // The next shot carries the skill, and when that ball touches the goal, the goal
                // becomes a child of the ball.
                Run(Shoot);
                BattleAmmo ball = Object.FindObjectOfType<BattleAmmo>();
                Assert.True(ball.isSkill);
                GameObject goal = BattleScene.Goal;
                BattleScene.Touch(ball.gameObject, goal);
                Assert.Equal(ball.transform, goal.transform.parent);
                // Landing the ball ends the skill; four seconds later the chapter counts as won,
                // taking the score from 3 to 4.
                BattleScene.Touch(ball.gameObject, BattleScene.ground);
                Assert.False(BattleCtrl.inst.isUseSkill);
                Run("wait 4");
                See("Sprite/BattleUI/chapterInfoEndless/currScore/component  GLabel  \"4\"");
                // Closing the praise window leaves the energy below full for the next check.
                Run("click Window/BattleResultGuliWinUI/mask");
                // Energy short of full: the button offers the video, which arms the skill.
                See("Sprite/BattleUI/btnSkill/play");
                Run("click Sprite/BattleUI/btnSkill");
                Assert.True(BattleCtrl.inst.isUseSkill);
                Assert.False(BattleCtrl.inst.isPerffect);
            }, Isolated.NewSave());
        }

        [Fact]
        public void RobotSkillWinsTheChapterWhenTheLabRobotIsInUse()
        {
            Isolated.Run(s =>
            {
                // The HIT_BALL_ keys seed lab_usingId as 2, lab_isLock2 as 0 and skillEnergy as
                // 100, all before the boot.
                Prefs(s, "HIT_BALL_lab_usingId=2,HIT_BALL_lab_isLock2=0,HIT_BALL_skillEnergy=100");
                BattleScene.Use();
                Host.Boot(s);
                Run(Endless);
                // With that seed, the skill button shows skill=1.
                See("Sprite/BattleUI/btnSkill  GComponent  [skill=1]");
                Run("click Sprite/BattleUI/btnSkill");
                // With this skill armed, the first shot does not use ammo: the count stays at 10.
                Run(Shoot);
                Assert.Equal(10, BattleCtrl.inst.ammoCount);
                Run("wait 2");
                Run(Shoot);
                // Two seconds on, a second shot yields a ball named "11".
                Assert.Equal("11", Object.FindObjectOfType<BattleAmmo>().name);
                // Six more seconds are enough for the chapter to be won without any goal touch,
                // which also turns the skill off.
                Run("wait 6");
                See("Window/BattleResultGuliWinUI");
                Assert.False(BattleCtrl.inst.isUseSkill);
            }, Isolated.NewSave());
        }

        [Fact]
        public void PauseStopsTimeAndLeadsBackToTheMainScreen()
        {
            Isolated.Run(s =>
            {
                BattleScene.Use();
                Host.Boot(s);
                Run(Endless);
                // The win is set off just before the pause, so its praise window falls due while
                // time is stopped.
                BattleScene.Touch(BattleScene.Goal, BattleScene.ground);
                Run("click Sprite/BattleUI/btnPause");
                // Time.time must not move across five seconds of waiting while paused.
                float time = Time.time;
                Run("wait 5");
                Assert.Equal(time, Time.time);
                NotSee("BattleResultGuliWinUI");
                Run("click Window/PauseWinUI/win/btnResume");
                // One second after resuming, the held-back praise window appears.
                Run("wait 1");
                See("Window/BattleResultGuliWinUI");
                Run("click Window/BattleResultGuliWinUI/mask");
                Run("click Sprite/BattleUI/btnPause");
                Run("click Window/PauseWinUI/win/btnBack");
                Run("wait 1");
                // Leaving through pause records 1 as the endless best, and timeScale is back at 1.
                See("Sprite/MainUI/btnStartGame/btnEndless  GButton  \"无尽模式 最高1\"");
                NotSee("BattleUI");
                Assert.Equal(1f, Time.timeScale);
            }, Isolated.NewSave());
        }

        [Fact]
        public void TrialAmmoGuideLendsItsAmmoForTheBattle()
        {
            Isolated.Run(s =>
            {
                // With finishChapter=2, two wins put the battle at chapter 13, where the
                // trial-ammo guide shows.
                Prefs(s, "finishChapter=2,isNewPlayer=0");
                BattleScene.Use();
                Host.Boot(s);
                Run(Start);
                Clear();
                Clear();
                Assert.Equal(13, BattleCtrl.inst.chapterId);
                See("Guide/GuideUI_Battle_TrialAmmo/ammo  GLoader  icon=ui://HitBall/paodan_icon_2");
                // Tapping the guide lends the ammo: the next shot is a BattleAmmo2 ball, and guide
                // 10 is marked done.
                Run("click Guide/GuideUI_Battle_TrialAmmo");
                NotSee("GuideUI_Battle_TrialAmmo");
                Run(Shoot);
                Assert.NotNull(Object.FindObjectOfType<BattleAmmo2>());
                Assert.True(PlayerGuide.inst.isGuideDone(10));
            }, Isolated.NewSave());
        }

        [Fact]
        public void CashPointAddsShotsToNormalLevels()
        {
            Isolated.Run(s =>
            {
                // Set inside the body, so only this isolated load of the game has cash points on.
                PlayerCashPoint.isEnabled = true;
                BattleScene.Use();
                Host.Boot(s);
                // Five seconds let the cash window open after boot; it is closed before the
                // cash-point start button is tapped.
                Run("wait 5");
                Run("click TopTop/HongbaoCashOpenedWinUI/win/btnClose");
                Run("click Sprite/MainUI/btnStartGameCashPoint/btnStart");
                // 17 shots here, against the 15 a fresh save gets on the same level without cash
                // points.
                See("Sprite/BattleUI/paodan  GLabel  \"x17\"");
            }, Isolated.NewSave());
        }
    }
}
