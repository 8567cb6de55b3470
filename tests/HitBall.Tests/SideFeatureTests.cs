/*
 * Drives the game's side features through a test host: each fact boots the game into a save folder
 * inside Isolated.Run, sends text commands (click, wait, key, drag) with Do, and checks the screen
 * dump each command returns together with player state read from singletons. Facts that pass one
 * save to several Isolated.Run calls check what survives a restart, such as sign-in state, sound,
 * shake and language. Boot comes first in each run, because it points the data path at the save
 * and marks guides done before Host.Boot. NextDraw seeds UnityEngine.Random just before the
 * command whose random draw a test must pin, and LogOf captures standard error for actions that
 * only write a log line.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    public class SideFeatureTests
    {
        // A player past the main-screen guides (marked done through the game's own save), then the start;
        // unless kept, the sign-in window that opens over the main screen is closed as a player would.
        static void Boot(string save, bool keepSignIn = false)
        {
            // The path is set before anything is saved, so that SetGuideDone and PlayerPrefs.Save
            // write into this run's folder s.
            EngineLoop.persistentDataPath = save;
            // Only these guide ids are marked;
            // BackKeyWaitsOutAGuideButThePlatformExitDialogDoesNot skips Boot and so still meets
            // the start-game guide.
            foreach (int guide in new[] { 1, 2, 3, 4, 14, 15, 16, 17 })
                PlayerGuide.inst.SetGuideDone(guide);
            // Saved before Host.Boot so the booting game finds the guide marks on disk.
            PlayerPrefs.Save();
            Host.Boot(save);
            // Callers pass true when they inspect the window, and also when it will not open (a
            // second boot on a day already signed), because clicking a missing btnClose would make
            // Do fail the test.
            if (keepSignIn)
                return;
            // The wait gives the sign-in window time to appear before its close button is clicked.
            Do("wait 1");
            Do("click Window/SignWinUI/win/win/btnClose");
        }

        /// <summary>
        /// Fails the test, with the command as the message, when Host.Command returns false;
        /// otherwise returns the screen dump taken after the command. Tests that expect a refusal,
        /// such as a click on a hidden button, call Host.Command directly instead.
        /// </summary>
        static string Do(string command)
        {
            Assert.True(Host.Command(command), command);
            return Host.Screen();
        }

        /// <summary>
        /// Diamonds are compared as the text ToStringN gives, for example "20" on a new save after
        /// the doubled sign-in.
        /// </summary>
        static string Diamonds() { return PlayerData.me.diamond.ToStringN(); }

        // Seeds the engine's random numbers so that the next Random.Range(0, max) falls in [from, to).
        static void NextDraw(float max, float from, float to)
        {
            // Tries seeds 1, 2, 3… in turn, draws one Range(0f, max) from each and stops at the
            // first whose draw falls in [from, to). For example, NextDraw(100, 3, 5) stops at the
            // first seed whose opening draw lies between 3 and 5. The search only ends if from is
            // below to and the window lies inside [0, max).
            int seed = 0;
            float v;
            do
            {
                // Pre-increment means seed 0 is never tried and seed always holds the seed that
                // produced v.
                UnityEngine.Random.InitState(++seed);
                v = UnityEngine.Random.Range(0f, max);
            } while (v < from || v >= to);
            // Re-seeding replays the same sequence, since the test draw used up the value. The
            // game then gets v only if its next draw is the same float Range with the same max and
            // nothing draws in between.
            UnityEngine.Random.InitState(seed);
        }

        // What the command writes to the log (standard error).
        static string LogOf(string command)
        {
            // Console.Error is swapped for a StringWriter during a single command. The finally
            // block restores it even when Do's assert throws, so later output goes to the real
            // standard error again.
            TextWriter err = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try { Do(command); }
            finally { Console.SetError(err); }
            return log.ToString();
        }

        /// <summary>
        /// Three runs share one save: the first signs with the video for double, the second checks
        /// that the same day shows no window, and the third fakes a full week ending yesterday.
        /// </summary>
        [Fact]
        public void SignInOpensOnceADayDoublesWithAVideoAndRefusesASecondSign()
        {
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                Boot(s, true);
                string screen = Do("wait 1");
                // A new save shows signedToday=0 and ad=1, a plain claim of x10 and a video claim
                // of x20.
                Assert.Contains("Window/SignWinUI/win  GComponent  [signedToday=0]  [ad=1]", screen);
                Assert.Contains("Window/SignWinUI/win/btnGet  GButton  \"x10\"", screen);
                Assert.Contains("Window/SignWinUI/win/btnPlay  GButton  \"x20\"", screen);
                Assert.Contains("Window/SignWinUI/win/day0/border", screen);
                Assert.Contains("Window/SignWinUI/win/day6/amount  GTextField  \"x100\"", screen);

                // The video claim takes diamonds from 0 to 20 and replaces the sign-in window with
                // the congratulation window.
                screen = Do("click Window/SignWinUI/win/btnPlay");
                Assert.Contains("Window/CongratulationWinUI/win/amount  GTextField  \"x20\"", screen);
                Assert.DoesNotContain("SignWinUI", screen);
                Assert.Equal("20", Diamonds());
                Do("wait 2");
                Do("click Window/CongratulationWinUI/win/btnOK");
                Do("wait 2");

                // btnSign sits in the left slider panel, which must be opened first; the menu test
                // shows that btnSlider switches the panel to state=1.
                Do("click Sprite/MainUI/left/btnSlider");
                screen = Do("click Sprite/MainUI/left/btnSign");
                Assert.Contains("Window/SignWinUI/win  GComponent  [signedToday=1]  [ad=0]", screen);
                Assert.Contains("Window/SignWinUI/win/day0  GComponent  [day=0]  [got=1]", screen);
                Assert.DoesNotContain("Window/SignWinUI/win/btnGet", screen);
                // btnGet is absent from the dump, so Host.Command returns false and no second
                // reward is paid.
                Assert.False(Host.Command("click Window/SignWinUI/win/btnGet"));
                Assert.Equal("20", Diamonds());
                Assert.Equal(1, PlayerSignIn.inst.signedDayCount);
            }, save);
            // The second boot on the same day opens no sign-in window and keeps 20 diamonds, so
            // the sign-in state was saved.
            Isolated.Run(s =>
            {
                Boot(s, true);
                Assert.DoesNotContain("SignWinUI", Do("wait 1"));
                Assert.Equal("20", Diamonds());
            }, save);
            Isolated.Run(s =>
            {
                // The next day after a full week: the count starts again at day 1.
                EngineLoop.persistentDataPath = s;
                // Written after the data path is set and before Boot, so the game starts with a
                // count of 7 and a last sign-in of yesterday, formatted by ToShortDateString in
                // the current culture.
                PlayerPrefs.SetInt("signedDayCount", 7);
                PlayerPrefs.SetString("signedLastDay", DateTime.Today.AddDays(-1).ToShortDateString());
                PlayerPrefs.Save();
                Boot(s, true);
                string screen = Do("wait 1");
                // After a full week, day6 shows got=0 again. The plain claim adds 10 (20 + 10 =
                // 30) and signedDayCount restarts at 1.
                Assert.Contains("Window/SignWinUI/win/day6  GComponent  [day=6]  [got=0]", screen);
                Assert.Contains("Window/SignWinUI/win/btnGet  GButton  \"x10\"", screen);
                Do("click Window/SignWinUI/win/btnGet");
                Assert.Equal("30", Diamonds());
                Assert.Equal(1, PlayerSignIn.inst.signedDayCount);
            }, save);
        }

        /// <summary>
        /// The first run turns sound and shake off, logs the privacy action and switches to
        /// English; the second run on the same save checks that all of these were kept.
        /// </summary>
        [Fact]
        public void SettingsKeepSoundAndShakeAfterARestartAndSwitchTheLanguage()
        {
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                Boot(s);
                Assert.False(GameAudio.inst.isMute);
                string screen = Do("click Sprite/MainUI/btnSet");
                // A new save has sound on (button=1), the combo box showing its first language and
                // showState=0.
                Assert.Contains("Window/SettingWinUI/win/chkSound  GButton  [button=1]", screen);
                Assert.Contains("Window/SettingWinUI/win/lang  GComboBox  \"中文\"", screen);
                Assert.Contains("Window/SettingWinUI/win  GComponent  [showState=0]", screen);
                Assert.Contains("Window/SettingWinUI/win/chkSound  GButton  [button=0]", Do("click Window/SettingWinUI/win/chkSound"));
                Assert.True(GameAudio.inst.isMute);
                Assert.Contains("Window/SettingWinUI/win/chkShake  GButton  [button=0]", Do("click Window/SettingWinUI/win/chkShake"));
                // btnProtocol opens no window and only writes this log line, so the line is read
                // through LogOf.
                Assert.Contains("Wb: would open the privacy policy page", LogOf("click Window/SettingWinUI/win/btnProtocol"));

                // The old MainUI is kept so the test can check that switching language builds a
                // new main screen instance.
                MainUI before = MainUI.inst;
                // Clicking the combo box opens a dropdown whose list entry is labelled English;
                // the next click picks that entry.
                Assert.Contains("dropdown/list/GButton  GButton  \"English\"", Do("click Window/SettingWinUI/win/lang"));
                screen = Do("click dropdown/list/GButton");
                // After the switch the main screen texts come out in English and the settings
                // window has closed.
                Assert.Contains("Sprite/MainUI/btnStartGame/btnStart  GButton  \"Level 1\"", screen);
                Assert.Contains("Sprite/MainUI/shouru  GLabel  \"8/s\"", screen);
                Assert.DoesNotContain("SettingWinUI", screen);
                Assert.NotSame(before, MainUI.inst);
            }, save);
            Isolated.Run(s =>
            {
                Boot(s);
                Assert.True(GameAudio.inst.isMute);
                string screen = Do("click Sprite/MainUI/btnSet");
                Assert.Contains("Sprite/MainUI/btnStartGame/btnStart  GButton  \"Level 1\"", screen);
                Assert.Contains("Window/SettingWinUI/win/chkSound  GButton  [button=0]", screen);
                Assert.Contains("Window/SettingWinUI/win/chkShake  GButton  [button=0]", screen);
                Assert.Contains("Window/SettingWinUI/win/lang  GComboBox  \"English\"", screen);
                // After the restart the window reports showState=3, where the first run had 0; the
                // test pins that value.
                Assert.Contains("Window/SettingWinUI/win  GComponent  [showState=3]", screen);
                // Clicking sound again unmutes, so the restored checkbox still drives GameAudio.
                Do("click Window/SettingWinUI/win/chkSound");
                Assert.False(GameAudio.inst.isMute);
            }, save);
        }

        /// <summary>
        /// Escape opens the exit tip on the TopTop layer. Cancel closes it without quitting, a
        /// second escape reopens it, and OK sets Host.hasQuit.
        /// </summary>
        [Fact]
        public void BackKeyAsksBeforeLeavingAndConfirmingEndsTheHost()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                string screen = Do("key escape");
                Assert.Contains("TopTop/TipExitGameWinUI/win/btnOK", screen);
                Assert.DoesNotContain("TipExitGameWinUI", Do("click TopTop/TipExitGameWinUI/win/btnCancel"));
                Assert.False(Host.hasQuit);
                Assert.Contains("TopTop/TipExitGameWinUI/win/btnOK", Do("key escape"));
                Do("click TopTop/TipExitGameWinUI/win/btnOK");
                Assert.True(Host.hasQuit);
            }, Isolated.NewSave());
        }

        [Fact]
        public void BackKeyWaitsOutAGuideButThePlatformExitDialogDoesNot()
        {
            Isolated.Run(s =>
            {
                // Host.Boot is called directly, without Boot, so no guides are marked and the
                // start-game guide is showing.
                Host.Boot(s);
                // With the guide up, escape leaves the guide in place and opens no exit tip.
                Assert.Contains("Guide/GuideUI_Main_StartGame", Do("key escape"));
                Assert.DoesNotContain("TipExitGameWinUI", Host.Screen());

                // With WB_SUPPORT_EXIT set to true, escape goes to the platform path: the log
                // shows Wb.Pay's exit dialog and Wb.Ad opening exit_game, with no tip window and
                // no quit, even though the guide is still showing. The variable is cleared in
                // finally so other tests see it unset.
                Environment.SetEnvironmentVariable("WB_SUPPORT_EXIT", "true");
                string log;
                try { log = LogOf("key escape"); }
                finally { Environment.SetEnvironmentVariable("WB_SUPPORT_EXIT", null); }
                Assert.Contains("Wb.Pay: shows its exit dialog", log);
                Assert.Contains("Wb.Ad: open exit_game", log);
                Assert.DoesNotContain("TipExitGameWinUI", Host.Screen());
                Assert.False(Host.hasQuit);
            }, Isolated.NewSave());
        }

        [Fact]
        public void PrizeWheelChargesFiveDiamondsWhenTheSpinEndsAndAVideoSpinsFree()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // Level 5 plus 10 diamonds; the wait brings up LevelUpWinUI, which must be
                // dismissed before the main screen takes clicks.
                PlayerData.me.level = 5;
                PlayerData.me.AddDiamond(10);
                Do("wait 2");
                Do("click Window/LevelUpWinUI/win/btnOK");
                string screen = Do("click Sprite/MainUI/btnsRightTop/btnChoujiang");
                Assert.Contains("Window/ChouJiangWinUI/win/btnBuy  GButton  \"5\"", screen);
                Assert.Contains("Window/ChouJiangHelpWinUI/win/win/btnClose", Do("click Window/ChouJiangWinUI/win/btnHelp"));
                Assert.DoesNotContain("ChouJiangHelpWinUI", Do("click Window/ChouJiangHelpWinUI/win/win/btnClose"));
                // The spin starts (isChoujiang=1) and the window is then left with btnBack. No
                // congratulation follows and diamonds stay at 10, because the charge comes only
                // when a spin ends.
                Assert.Contains("Window/ChouJiangWinUI/win  GComponent  [isChoujiang=1]", Do("click Window/ChouJiangWinUI/win/btnBuy"));
                Assert.DoesNotContain("ChouJiangWinUI", Do("click Window/ChouJiangWinUI/btnBack"));
                Assert.DoesNotContain("CongratulationWinUI", Do("wait 3"));
                Assert.Equal("10", Diamonds());

                Do("click Sprite/MainUI/btnsRightTop/btnChoujiang");
                // Pins the wheel's draw to [3, 5), which gives a diamond prize of x100
                // (itemType=1): 10 − 5 + 100 = 105.
                NextDraw(100, 3, 5);
                Do("click Window/ChouJiangWinUI/win/btnBuy");
                // The result shows up after 1.5 seconds and by 2.1 seconds.
                Assert.DoesNotContain("CongratulationWinUI", Do("wait 1.5"));
                screen = Do("wait 0.6");
                Assert.Contains("Window/CongratulationWinUI/win  GComponent  [itemType=1]", screen);
                Assert.Contains("Window/CongratulationWinUI/win/amount  GTextField  \"x100\"", screen);
                Assert.Equal("105", Diamonds());
                Do("wait 2");
                Do("click Window/CongratulationWinUI/win/btnOK");
                Do("wait 2");

                // A draw in [35, 65) through the video button gives itemType=3 and activates
                // ItemBuffZengYi. Diamonds stay at 105 because the video spin is free.
                NextDraw(100, 35, 65);
                Do("click Window/ChouJiangWinUI/win/btnPlay");
                screen = Do("wait 2.1");
                Assert.Contains("Window/CongratulationWinUI/win  GComponent  [itemType=3]", screen);
                Assert.True(ItemBuffZengYi.inst.actived);
                Assert.Equal("105", Diamonds());
            }, Isolated.NewSave());
        }

        [Fact]
        public void TanksWinChoosesTheTankAndTriesALockedOneWithAVideo()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // Dragging the first slot's tank onto the second slot's tank raises unlockTankId
                // to 2 and opens NewTankWinUI, which is dismissed.
                Do("drag Sprite/MainUI/place/tanks/TankSlot/tank Sprite/MainUI/place/tanks/TankSlot#2/tank");
                Assert.Equal(2, PlayerData.me.unlockTankId);
                Do("wait 2");
                Do("click Window/NewTankWinUI/win/btnOK");
                Do("wait 2");
                Assert.Contains("Window/TanksWinUI/win  GComponent  [opt=0]", Do("click Sprite/MainUI/show/btnSee"));
                string screen = Host.Screen();
                // Steps left until btnLeft disappears, which lands on the first tank whatever tank
                // the window opened on.
                while (screen.Contains("Window/TanksWinUI/win/tank/btnLeft"))
                    screen = Do("click Window/TanksWinUI/win/tank/btnLeft");
                Assert.Contains("Window/TanksWinUI/win/tank/name  GTextField  \"1级坦克\"", screen);
                Assert.Contains("Window/TanksWinUI/win/tank  GComponent  [state=0]", screen);
                // Using an unlocked tank moves it from state=0 to state=1 and sets usingTankId.
                Assert.Contains("Window/TanksWinUI/win/tank  GComponent  [state=1]", Do("click Window/TanksWinUI/win/tank/btnUse"));
                Assert.Equal(1, PlayerData.me.usingTankId);

                Do("click Window/TanksWinUI/win/tank/btnRight");
                // Two steps right reach the third tank, which is beyond unlockTankId 2 and shows
                // state=3. A video try sets usingTankId_AD to 3 and state=1, and two further steps
                // show state=2.
                screen = Do("click Window/TanksWinUI/win/tank/btnRight");
                Assert.Contains("Window/TanksWinUI/win/tank/name  GTextField  \"3级坦克\"", screen);
                Assert.Contains("Window/TanksWinUI/win/tank  GComponent  [state=3]", screen);
                Assert.Contains("Window/TanksWinUI/win/tank  GComponent  [state=1]", Do("click Window/TanksWinUI/win/tank/btnPlay"));
                Assert.Equal(3, PlayerData.me.usingTankId_AD);
                Do("click Window/TanksWinUI/win/tank/btnRight");
                Assert.Contains("Window/TanksWinUI/win/tank  GComponent  [state=2]", Do("click Window/TanksWinUI/win/tank/btnRight"));

                // The ammo tab: try a locked ammo with a video, then use the first one again.
                screen = Do("click Window/TanksWinUI/win/tabPaoDan");
                // The ammo tab (opt=1) opens on a locked ammo (state=3), and a video try sets
                // usingPaoDanId_AD to an id above 1.
                Assert.Contains("Window/TanksWinUI/win  GComponent  [opt=1]", screen);
                Assert.Contains("Window/TanksWinUI/win/paodan  GComponent  [state=3]", screen);
                screen = Do("click Window/TanksWinUI/win/paodan/btnPlay");
                Assert.Contains("Window/TanksWinUI/win/paodan  GComponent  [state=1]", screen);
                Assert.True(PlayerPaoDan.inst.usingPaoDanId_AD > 1);
                while (screen.Contains("Window/TanksWinUI/win/paodan/btnLeft"))
                    screen = Do("click Window/TanksWinUI/win/paodan/btnLeft");
                // Using the first ammo again clears the video trial, so usingPaoDanId_AD returns
                // to -1.
                Assert.Contains("Window/TanksWinUI/win/paodan  GComponent  [state=0]", screen);
                Assert.Contains("Window/TanksWinUI/win/paodan  GComponent  [state=1]", Do("click Window/TanksWinUI/win/paodan/btnUse"));
                Assert.Equal(-1, PlayerPaoDan.inst.usingPaoDanId_AD);

                Do("click Window/TanksWinUI/btnBack");
                // Reopening after btnBack lands on the ammo tab again, so the window keeps its
                // last tab.
                Assert.Contains("Window/TanksWinUI/win  GComponent  [opt=1]", Do("click Sprite/MainUI/show/btnSee"));
            }, Isolated.NewSave());
        }

        [Fact]
        public void NewAmmoWinLeadsToUnlockingTheAmmoWithDiamonds()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // With chapter 3 finished, tank 3 unlocked and 60 diamonds, NewAmmoWinUI appears
                // within a second for ammo 2.
                PlayerData.me.finishChapter = 3;
                PlayerData.me.unlockTankId = 3;
                PlayerData.me.AddDiamond(60);
                string screen = Do("wait 1");
                Assert.Contains("Window/NewAmmoWinUI/win/name  GTextField  \"爆破弹\"", screen);
                // btnGo closes the announcement and opens TanksWin on the ammo tab at that ammo,
                // in state=2, where an unlock with diamonds is offered.
                screen = Do("click Window/NewAmmoWinUI/win/btnGo");
                Assert.DoesNotContain("NewAmmoWinUI", screen);
                Assert.Contains("Window/TanksWinUI/win  GComponent  [opt=1]", screen);
                Assert.Contains("Window/TanksWinUI/win/paodan/name  GTextField  \"爆破弹\"", screen);
                Assert.Contains("Window/TanksWinUI/win/paodan  GComponent  [state=2]", screen);
                Assert.Contains("Window/TanksWinUI/win/paodan  GComponent  [state=1]", Do("click Window/TanksWinUI/win/paodan/btnUnlock"));
                // The unlock costs 50 (60 − 50 = 10), unlocks ammo 2 and puts it in use.
                Assert.Equal("10", Diamonds());
                Assert.False(PlayerPaoDan.inst.GetInfo(2).isLocked);
                Assert.Equal(2, PlayerPaoDan.inst.usingPaoDanId);
            }, Isolated.NewSave());
        }

        [Fact]
        public void TanksWinOffersNoAmmoUnlockWithTooFewDiamonds()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                PlayerData.me.finishChapter = 3;
                PlayerData.me.unlockTankId = 3;
                PlayerData.me.AddDiamond(30);
                // The same setup with 30 diamonds, below the 50 the unlock cost above, and
                // TanksWin built directly on ammo 2.
                new TanksWin(PlayerPaoDan.inst.GetInfo(2));
                string screen = Do("wait 0.5");
                // With too few diamonds the ammo shows state=3 with no unlock button, so the click
                // is refused and nothing changes.
                Assert.Contains("Window/TanksWinUI/win/paodan  GComponent  [state=3]", screen);
                Assert.DoesNotContain("Window/TanksWinUI/win/paodan/btnUnlock", screen);
                Assert.False(Host.Command("click Window/TanksWinUI/win/paodan/btnUnlock"));
                Assert.Equal("30", Diamonds());
                Assert.True(PlayerPaoDan.inst.GetInfo(2).isLocked);
            }, Isolated.NewSave());
        }

        [Fact]
        public void LvChengWinChoosesTriesAndRandomizesTheBattleScene()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                PlayerData.me.finishChapter = 3;
                Do("click Sprite/MainUI/left/btnSlider");
                string screen = Do("click Sprite/MainUI/left/btnLvCheng");
                // With chapter 3 finished, the scene window opens on a locked scene (state=3); a
                // video try sets usingId_AD above 2.
                Assert.Contains("Window/LvChengWinUI/win  GComponent  [state=3]", screen);
                screen = Do("click Window/LvChengWinUI/win/btnPlay");
                Assert.Contains("Window/LvChengWinUI/win  GComponent  [state=1]", screen);
                Assert.True(PlayerLvCheng.inst.usingId_AD > 2);
                // Leftmost and then one step right is scene 2, in state=0, which btnUse puts in
                // use while clearing the video trial to -1.
                while (screen.Contains("Window/LvChengWinUI/win/btnLeft"))
                    screen = Do("click Window/LvChengWinUI/win/btnLeft");
                screen = Do("click Window/LvChengWinUI/win/btnRight");
                Assert.Contains("Window/LvChengWinUI/win/name  GTextField  \"沙漠\"", screen);
                Assert.Contains("Window/LvChengWinUI/win/num  GTextField  \"3/3\"", screen);
                Assert.Contains("Window/LvChengWinUI/win  GComponent  [state=0]", screen);
                Assert.Contains("Window/LvChengWinUI/win  GComponent  [state=1]", Do("click Window/LvChengWinUI/win/btnUse"));
                Assert.Equal(2, PlayerLvCheng.inst.usingId);
                Assert.Equal(-1, PlayerLvCheng.inst.usingId_AD);
                // The rand toggle turns random scenes on and sets the window back to state=0.
                screen = Do("click Window/LvChengWinUI/win/rand");
                Assert.Contains("Window/LvChengWinUI/win/rand  GButton  [button=1]", screen);
                Assert.Contains("Window/LvChengWinUI/win  GComponent  [state=0]", screen);
                Assert.True(PlayerLvCheng.inst.isRandom);
                Assert.DoesNotContain("LvChengWinUI", Do("click Window/LvChengWinUI/win/win/btnClose"));

                // Announced by the battle result when a scene unlocks.
                new NewLvChengWin(PlayerLvCheng.inst.GetInfo(2));
                Assert.Contains("Window/NewLvChengWinUI/win/name  GTextField  \"沙漠\"", Do("wait 0.5"));
                Assert.DoesNotContain("NewLvChengWinUI", Do("click Window/NewLvChengWinUI/win/btnOK"));
            }, Isolated.NewSave());
        }

        [Fact]
        public void FreeSceneOfferBeforeABattleGrantsTheSceneThenStartsTheBattle()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // Chapter 7 finished and the free-scene check armed; the scene hook records each
                // loaded scene name together with the screen at that moment.
                PlayerData.me.finishChapter = 7;
                MainUI_FreeTrial.needCheckFreeLvCheng = true;
                string loaded = null;
                EngineLoop.onSceneLoaded += scene => loaded = scene + "\n" + Host.Screen();
                // A draw below 0.25 makes the start button show the free-scene offer instead of
                // loading the battle.
                NextDraw(1, 0, 0.25f);
                string screen = Do("click Sprite/MainUI/btnStartGame/btnStart");
                Assert.Contains("Window/FreeLvChengWinUI/win/btnPlay", screen);
                // No scene has loaded yet, so the offer comes before the battle.
                Assert.Null(loaded);
                Do("click Window/FreeLvChengWinUI/win/btnPlay");
                // Accepting grants a scene id of at least 3 as a video trial and turns random off.
                // The battle scene named by that id then loads behind a loading window in normal
                // mode, and the main screen instance is gone.
                int id = PlayerLvCheng.inst.usingId_AD;
                Assert.True(id >= 3);
                Assert.False(PlayerLvCheng.inst.isRandom);
                Assert.StartsWith("Hitball_Battle" + id + "\n", loaded);
                Assert.Contains("Window/LoadingWinUI", loaded);
                Assert.Equal(BattleCtrl.MODE_NORMAL, BattleCtrl.mode);
                Assert.Null(MainUI.inst);
            }, Isolated.NewSave());
        }

        [Fact]
        public void FreeAmmoOfferClosedStartsTheBattleWithoutTheAmmo()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                PlayerData.me.finishChapter = 7;
                MainUI_FreeTrial.needCheckFreeAmmo = true;
                string loaded = null;
                EngineLoop.onSceneLoaded += scene => loaded = scene + "\n" + Host.Screen();
                // A draw below 0.33 brings up the free-ammo offer on start instead.
                NextDraw(1, 0, 0.33f);
                Assert.Contains("Window/FreeAmmoWinUI/win/desc", Do("click Sprite/MainUI/btnStartGame/btnStart"));
                // Closing the offer grants no ammo (usingPaoDanId_AD stays -1) and still loads
                // Hitball_Battle1.
                Do("click Window/FreeAmmoWinUI/win/win/btnClose");
                Assert.Equal(-1, PlayerPaoDan.inst.usingPaoDanId_AD);
                Assert.StartsWith("Hitball_Battle1\n", loaded);
                Assert.Contains("Window/LoadingWinUI", loaded);
            }, Isolated.NewSave());
        }

        [Fact]
        public void MenusOpenAndCloseAndMarkNewButtonsByLevel()
        {
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                Boot(s);
                // On a new save the slider opens the left panel (state=1), with new-feature tip
                // markers on btnSign and btnSlider but none on the prize wheel or btnLab.
                string screen = Do("click Sprite/MainUI/left/btnSlider");
                Assert.Contains("Sprite/MainUI/left  GComponent  [state=1]", screen);
                Assert.Contains("Sprite/MainUI/left/btnSign/tip", screen);
                Assert.Contains("Sprite/MainUI/left/btnSlider/tip", screen);
                Assert.DoesNotContain("btnChoujiang/tip", screen);
                Assert.DoesNotContain("btnLab/tip", screen);
                // btnTime below its unlock level only shows a floating tip and opens no shop
                // window; clicking the panel's bg closes the panel.
                screen = Do("click Sprite/MainUI/left/btnTime");
                Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"6级解锁\"", screen);
                Assert.DoesNotContain("ShopTimeItemWinUI", screen);
                Assert.Contains("Sprite/MainUI/left  GComponent  [state=0]", Do("click Sprite/MainUI/left/bg"));

                // At level 5 the wheel and btnLab get tip markers while btnTime does not.
                PlayerData.me.level = 5;
                screen = Do("wait 2");
                Assert.Contains("Sprite/MainUI/btnsRightTop/btnChoujiang/tip", screen);
                Assert.Contains("Sprite/MainUI/btnsRightTop/btnLab/tip", screen);
                Assert.DoesNotContain("btnTime/tip", screen);
                Do("click Window/LevelUpWinUI/win/btnOK");
                // Opening the wheel clears its tip marker.
                screen = Do("click Sprite/MainUI/btnsRightTop/btnChoujiang");
                Assert.Contains("Window/ChouJiangWinUI", screen);
                Assert.DoesNotContain("btnChoujiang/tip", screen);
            }, save);
            Isolated.Run(s =>
            {
                Boot(s);
                // After a restart the wheel's marker stays cleared while btnLab's, never opened,
                // remains, so the seen marks are saved.
                string screen = Host.Screen();
                Assert.DoesNotContain("btnChoujiang/tip", screen);
                Assert.Contains("Sprite/MainUI/btnsRightTop/btnLab/tip", screen);
            }, save);
        }
    }
}
