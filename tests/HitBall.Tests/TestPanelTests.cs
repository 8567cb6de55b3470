/*
 * Drives the debug test panel, opened by clicking the level badge, and the lucky-draw window
 * through text commands to the host: clicks, typed input, waits and screen dumps. Results are
 * checked against player data, PlayerPrefs and GameTest flags. Boots that need network time go
 * through RedPacketTests, and those runs call End in a finally block. Several cases seed
 * PlayerPrefs in the save folder before booting so the game reads that state on start. Some share
 * one save across runs to check what survives a quit or a reset.
 */
using System;
using FairyGUI;
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    public class TestPanelTests
    {
        /// <summary>
        /// Path prefixes of the test panel and the lucky-draw window as they appear in the host's
        /// screen dump.
        /// </summary>
        const string T = "Window/TestWinUI/win/";
        const string L = "Top/SuperLuckyWinUI/win/lucky/";

        /// <summary>
        /// Fails the test when the click command returns false, naming the path in the message;
        /// cases that expect a refused click call Host.Command directly.
        /// </summary>
        static void Click(string path)
        {
            Assert.True(Host.Command("click " + path), path);
        }

        /// <summary>
        /// Same check as Click, with the path and text sent as one space-separated command.
        /// </summary>
        static void Type(string path, string text)
        {
            Assert.True(Host.Command("type " + path + " " + text), path);
        }

        // Boots with the network time (and the red packets) from the server stand-in on 127.0.0.1.
        static void BootWithTime(string save)
        {
            RedPacketTests.Boot(save);
            // Every lucky-draw check below depends on the network time having been detected during
            // boot.
            Assert.True(GameCtrl.hasDetectDateTime);
            Assert.True(Host.Command("wait 5"));
            // After five seconds the opened red packet window is closed before the test goes on.
            Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");
        }

        /// <summary>
        /// Pairs with BootWithTime; callers run it in finally so it happens even when an assertion
        /// fails.
        /// </summary>
        static void End() => RedPacketTests.End();

        // Boots with the network time, the day's 10 spins spent on the given day.
        static void BootWithSpinsSpent(string save, DateTime day)
        {
            // The save path is set before writing PlayerPrefs so the values land in this run's
            // save, which the boot then reads.
            EngineLoop.persistentDataPath = save;
            PlayerPrefs.SetInt("superlucky_chancesUsed", 10);
            // The day is stored as DateTime.ToString text; today marks the allowance spent,
            // yesterday lets the game treat it as a new day.
            PlayerPrefs.SetString("superlucky_currDay", day.ToString());
            PlayerPrefs.Save();
            BootWithTime(save);
        }

        [Fact]
        public void LevelBadgeOpensTheTestPanelWhichAddsGoldAndDiamondsByTheAmountPicked()
        {
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Click("Sprite/MainUI/level");
                // The amount picker starts at index 0.
                Assert.Contains(T + "addGoldDiam  GComponent  [amount=0]", Host.Screen());
                // Index 1 adds a million gold: 20k plus 1,000,000 shows as 1.02m.
                Click(T + "addGoldDiam/amount1");
                Click(T + "addGoldDiam/btnAddGold");
                string screen = Host.Screen();
                Assert.Contains("Sprite/MainUI/gold_diam/coin  GLabel  \"1.02m\"", screen);
                Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"已增加金币\"", screen);
                // Index 0 adds a thousand diamonds to a new player's zero, shown as 1k.
                Click(T + "addGoldDiam/amount0");
                Click(T + "addGoldDiam/btnAddDiam");
                Assert.Contains("Sprite/MainUI/gold_diam/diam  GLabel  \"1k\"", Host.Screen());
                Click(T + "win/btnClose");
                // The panel is looked for only after a second has passed since the close click.
                Assert.True(Host.Command("wait 1"));
                Assert.DoesNotContain("TestWinUI", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void OnlyATestChannelOpensThePanel()
        {
            Isolated.Run(s =>
            {
                // A plain channel name leaves the badge click without a panel; the second run adds
                // a _test suffix and the panel opens.
                Environment.SetEnvironmentVariable("WB_CHANNEL", "vivo");
                try
                {
                    Host.Boot(s);
                    Click("Sprite/MainUI/level");
                    Assert.DoesNotContain("TestWinUI", Host.Screen());
                }
                finally { End(); }
            }, Isolated.NewSave());
            Isolated.Run(s =>
            {
                Environment.SetEnvironmentVariable("WB_CHANNEL", "vivo_test");
                try
                {
                    Host.Boot(s);
                    Click("Sprite/MainUI/level");
                    Assert.Contains("Window/TestWinUI", Host.Screen());
                }
                finally { End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void ChapterSectionSetsFinishedChaptersAndPicksAChapterLibrary()
        {
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Click("Sprite/MainUI/level");
                const string F = T + "selectChapter/inputFinishChapter/";
                // Left, right, right ends on 2, the value btnOK1 then saves as finished chapters.
                Click(F + "btnLeft");
                Click(F + "btnRight");
                Click(F + "btnRight");
                Assert.Contains(F + "input  GTextInput  \"2\"", Host.Screen());
                Click(T + "selectChapter/btnOK1");
                Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"已保存通过关卡\"", Host.Screen());
                // The reboot below shows the start button on chapter 3, the one after the two
                // finished.
                Assert.Equal(2, PlayerData.me.finishChapter);
                // A negative entry turns red, and an arrow then goes back to the saved progress.
                Type(F + "input", "-4");
                Assert.Equal(Color.red, ((GTextInput)Host.Find(F + "input")).color);
                Click(F + "btnRight");
                Assert.Contains(F + "input  GTextInput  \"2\"", Host.Screen());

                // The library id steps only within [1, CHAPTER_COUNT].
                const string C = T + "selectChapter/inputChapterId/";
                // The tip shows the valid library range, 1 to 140.
                Assert.Contains(T + "selectChapter/tip2  GTextField  \"关卡库ID：[1,140]\"", Host.Screen());
                // One left click from the field's start value shows 0, below the range; one right
                // click then brings it to 1.
                Click(C + "btnLeft");
                Assert.Contains(C + "input  GTextInput  \"0\"", Host.Screen());
                Click(C + "btnRight");
                // The checkbox is turned on (button=1) before btnOK2, so the save stores a
                // selected library.
                Click(T + "selectChapter/chk");
                Assert.Contains(T + "selectChapter/chk  GButton  [button=1]", Host.Screen());
                Click(T + "selectChapter/btnOK2");
                Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"已保存指定关卡库设置\"", Host.Screen());
                Assert.True(GameTest.isSelectedChapter);
                Assert.Equal(1, GameTest.selectedChapterId);
                // 141 is one past the range: the field turns red, and saving clears the selection
                // to false and id 0 instead of keeping library 1.
                Type(C + "input", "141");
                Assert.Equal(Color.red, ((GTextInput)Host.Find(C + "input")).color);
                Click(T + "selectChapter/btnOK2");
                Assert.False(GameTest.isSelectedChapter);
                Assert.Equal(0, GameTest.selectedChapterId);

                // The FPS checkbox sets its GameTest flag at once, with no OK button.
                Click(T + "selectChapter/chkShowFpsAndCount");
                Assert.Contains("chkShowFpsAndCount  GButton  \"关卡内隐藏帧率和方块数量\"", Host.Screen());
                Assert.True(GameTest.showFpsAndGoalCount);
                // Quitting persists finishChapter for the second run.
                Assert.True(Host.Command("quit"));
            }, save);
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Assert.Contains("Sprite/MainUI/btnStartGame/btnStart  GButton  \"第3关\"", Host.Screen());
            }, save);
        }

        [Fact]
        public void TankSectionForcesATankWithinTheValidIds()
        {
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Click("Sprite/MainUI/level");
                const string I = T + "selectTank/inputTankId/";
                // Valid tank ids run from 1 to 40.
                Assert.Contains(T + "selectTank/content  GTextField  \"有效ID范围：[1,40]\"", Host.Screen());
                // Right then left returns to 1; one more right selects 2, the id saved with the
                // checkbox on.
                Click(I + "btnRight");
                Click(I + "btnLeft");
                Assert.Contains(I + "input  GTextInput  \"1\"", Host.Screen());
                Click(I + "btnRight");
                Click(T + "selectTank/chk");
                Assert.Contains(T + "selectTank/chk  GButton  [button=1]", Host.Screen());
                Click(T + "selectTank/btnOK");
                Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"已保存指定坦克设置\"", Host.Screen());
                Assert.True(GameTest.isSelectedTank);
                Assert.Equal(2, GameTest.selectedTankId);
                // 41 is one past the range; saving it clears the forced tank to false and id 0.
                Type(I + "input", "41");
                Click(T + "selectTank/btnOK");
                Assert.False(GameTest.isSelectedTank);
                Assert.Equal(0, GameTest.selectedTankId);
            }, Isolated.NewSave());
        }

        [Fact]
        public void ElseSectionAddsExpAndTogglesTheLog()
        {
            Isolated.Run(s =>
            {
                Host.Boot(s);
                // Subtracting the current exp zeroes it, so the bar checks below start from empty.
                PlayerData.me.AddExp(-PlayerData.me.exp);
                Click("Sprite/MainUI/level");
                Assert.True(Debug.unityLogger.logEnabled);
                // The checkbox turns Unity's logger off and its button state reads 0; a second
                // click turns logging back on.
                Click(T + "else/chkDebugLog");
                Assert.Contains(T + "else/chkDebugLog  GButton  \"打开Debug日志\"  [button=0]", Host.Screen());
                Assert.False(Debug.unityLogger.logEnabled);
                Click(T + "else/chkDebugLog");
                Assert.True(Debug.unityLogger.logEnabled);

                // With a bar of 1/2, half lands on 1 and the one-short-of-max button also lands on
                // 1, so the bar is unchanged; only Max crosses the threshold, raising the level to
                // 2 and opening the level-up window.
                Click(T + "else/btnAddExpHalf");
                Assert.Contains("Sprite/MainUI/level/exp  GProgressBar  1/2", Host.Screen());
                Click(T + "else/btnAddExpMax-1");
                Assert.Contains("Sprite/MainUI/level/exp  GProgressBar  1/2", Host.Screen());
                Click(T + "else/btnAddExpMax");
                string screen = Host.Screen();
                Assert.Contains("Sprite/MainUI/level/txt  GTextField  \"2\"", screen);
                Assert.Contains("Window/LevelUpWinUI", screen);
            }, Isolated.NewSave());
        }

        [Fact]
        public void ClearAllDataWipesTheSaveAndExits()
        {
            // Three runs share one save: add diamonds and quit, confirm they persisted and reset,
            // then confirm the reset.
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Click("Sprite/MainUI/level");
                // With the amount picker still at index 0 this adds 1k diamonds.
                Click(T + "addGoldDiam/btnAddDiam");
                Assert.True(Host.Command("quit"));
            }, save);
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Assert.Contains("Sprite/MainUI/gold_diam/diam  GLabel  \"1k\"", Host.Screen());
                Click("Sprite/MainUI/level");
                // Reset exits the game rather than returning to the panel; Host.hasQuit records
                // that.
                Click(T + "else/btnReset");
                Assert.True(Host.hasQuit);
            }, save);
            Isolated.Run(s =>
            {
                Host.Boot(s);
                string screen = Host.Screen();
                // After the reset the diamonds are 0 again and the new-player start guide returns.
                Assert.Contains("Sprite/MainUI/gold_diam/diam  GLabel  \"0\"", screen);
                Assert.Contains("Guide/GuideUI_Main_StartGame", screen);
            }, save);
        }

        [Fact]
        public void LuckyDrawButtonIsBuiltAndStaysHidden()
        {
            Isolated.Run(s =>
            {
                try
                {
                    BootWithTime(s);
                    Assert.True(Host.Command("wait 2"));
                    // The button exists in the main UI but is invisible, and the screen dump
                    // leaves it out because it lists only visible objects.
                    Assert.False(Host.Find("Sprite/MainUI/btnLJSSJ").visible);
                    Assert.DoesNotContain("btnLJSSJ", Host.Screen());
                }
                finally { End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void LuckyDrawGivesTwoFreeSpinsThenVideoSpins()
        {
            Isolated.Run(s =>
            {
                try
                {
                    BootWithTime(s);
                    // Constructing the window opens it; the one-second wait lets it reach the
                    // screen dump.
                    new SuperLuckyWin();
                    Assert.True(Host.Command("wait 1"));
                    string screen = Host.Screen();
                    // A fresh day shows two free spins and no video icon (sp).
                    Assert.Contains(L + "leftTimes/info  GTextField  \"剩余免费抽奖次数：2\"", screen);
                    Assert.DoesNotContain(L + "leftTimes/sp", screen);
                    Assert.Contains(L + "zhongjiang/info1  GTextField  \"用户小明成功兑换", screen);
                    Assert.Contains(L + "zhongjiang/info2  GTextField  \"用户小红成功兑换", screen);

                    // No shards yet: the spin wins one shard of either phone.
                    Click(L + "choujiang/btnChoujiang");
                    // While the wheel turns the choujiang component is in state 2 and a second
                    // click is refused, so the raw command result is asserted false instead of
                    // using Click.
                    Assert.Contains(L + "choujiang  GComponent  [item=", Host.Screen());
                    Assert.Contains("[state=2]", Host.Screen());
                    Assert.False(Host.Command("click " + L + "choujiang/btnChoujiang"));
                    // Eight seconds cover the spin and the award window showing one shard.
                    Assert.True(Host.Command("wait 8"));
                    screen = Host.Screen();
                    Assert.Contains(L + "leftTimes/info  GTextField  \"剩余免费抽奖次数：1\"", screen);
                    Assert.Contains("碎片x1\"", screen);
                    Assert.Contains("Top/SuperLuckyAwardWinUI/win/amount  GTextField  \"", screen);
                    SuperLuckyData d = SuperLuckyData.inst;
                    // Exactly one shard in total across the two phone types, whichever the wheel
                    // chose.
                    Assert.Equal(1f, d.GetItem(SuperLuckyItemType.iPhone11Shards).amount + d.GetItem(SuperLuckyItemType.HuaweiP30proShards).amount);
                    // The award window closes by itself within three seconds.
                    Assert.True(Host.Command("wait 3"));
                    Assert.DoesNotContain("SuperLuckyAwardWinUI", Host.Screen());

                    // After the second free spin the counter switches to the eight video spins
                    // left for the day and the video icon appears.
                    Click(L + "choujiang/btnChoujiang");
                    Assert.True(Host.Command("wait 11"));
                    screen = Host.Screen();
                    Assert.Contains(L + "leftTimes/info  GTextField  \"剩余视频抽奖次数：8\"", screen);
                    Assert.Contains(L + "leftTimes/sp", screen);
                    // The third spin plays the video first.
                    int videos = PlayerCashPoint.inst.videoNums;
                    Click(L + "choujiang/btnChoujiang");
                    Assert.True(Host.Command("wait 11"));
                    Assert.Contains(L + "leftTimes/info  GTextField  \"剩余视频抽奖次数：7\"", Host.Screen());
                    // One more video watched, and three spins recorded as used in PlayerPrefs.
                    Assert.Equal(videos + 1, PlayerCashPoint.inst.videoNums);
                    Assert.Equal(3, PlayerPrefs.GetInt("superlucky_chancesUsed"));
                    // The ticker has scrolled its first line out and taken the next name.
                    Assert.True(Host.Command("wait 10"));
                    Assert.Contains(L + "zhongjiang/info1  GTextField  \"用户小刚成功兑换", Host.Screen());
                }
                finally { End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void LuckyDrawSpentDayWaitsForTheNextDayAndNeedsTheNetworkTime()
        {
            Isolated.Run(s =>
            {
                try
                {
                    // Ten spins used today: the window says to come back tomorrow, the wheel sits
                    // in state 1 and refuses a click, and no video icon shows.
                    BootWithSpinsSpent(s, DateTime.Today);
                    new SuperLuckyWin();
                    Assert.True(Host.Command("wait 1"));
                    string screen = Host.Screen();
                    Assert.Contains(L + "leftTimes/info  GTextField  \"明天再来重置10次免费次数！\"", screen);
                    Assert.Contains(L + "choujiang  GComponent  [item=8]  [state=1]", screen);
                    Assert.False(Host.Command("click " + L + "choujiang/btnChoujiang"));
                    Assert.DoesNotContain(L + "leftTimes/sp", screen);
                }
                finally { End(); }
            }, Isolated.NewSave());
            Isolated.Run(s =>
            {
                try
                {
                    // The same ten spins dated yesterday count as a new day: two free spins and
                    // the wheel in state 0.
                    BootWithSpinsSpent(s, DateTime.Today.AddDays(-1));
                    new SuperLuckyWin();
                    Assert.True(Host.Command("wait 1"));
                    Assert.Contains(L + "leftTimes/info  GTextField  \"剩余免费抽奖次数：2\"", Host.Screen());
                    Assert.Contains(L + "choujiang  GComponent  [item=8]  [state=0]", Host.Screen());
                }
                finally { End(); }
            }, Isolated.NewSave());
            // Without the network time no day counts as begun.
            Isolated.Run(s =>
            {
                // Host.Boot alone does not go through RedPacketTests, so this run needs no End
                // call; the window also raises a tip about the missing timestamp.
                Host.Boot(s);
                new SuperLuckyWin();
                Assert.True(Host.Command("wait 1"));
                string screen = Host.Screen();
                Assert.Contains(L + "leftTimes/info  GTextField  \"明天再来重置10次免费次数！\"", screen);
                Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"没有获得时间戳\"", screen);
            }, Isolated.NewSave());
        }

        [Fact]
        public void LuckyDrawGoldAwardDoublesOnceAndTheExchangeAsksForTenShards()
        {
            Isolated.Run(s =>
            {
                try
                {
                    // With 9 of each shard the wheel gives gold only.
                    EngineLoop.persistentDataPath = s;
                    PlayerPrefs.SetFloat("superlucky_amount_iPhone11Shards", 9);
                    PlayerPrefs.SetFloat("superlucky_amount_HuaweiP30proShards", 9);
                    PlayerPrefs.Save();
                    BootWithTime(s);
                    new SuperLuckyWin();
                    Assert.True(Host.Command("wait 1"));
                    // Cash points are captured before the spin to measure the award.
                    int points = PlayerCashPoint.inst.amount;
                    // Seeding Unity's random generator makes the wheel's pick repeatable, so the
                    // award is a fixed 200.
                    UnityEngine.Random.InitState(7);
                    Click(L + "choujiang/btnChoujiang");
                    Assert.True(Host.Command("wait 6.5"));
                    string screen = Host.Screen();
                    // The award window starts with open=0 and type=0, shows x200 without a back
                    // button, and the 200 points are credited before it is dismissed.
                    Assert.Contains("Top/SuperLuckyAwardWinUI/win  GComponent  [open=0]  [type=0]", screen);
                    Assert.Contains("Top/SuperLuckyAwardWinUI/win/amount  GTextField  \"x200\"", screen);
                    Assert.DoesNotContain("SuperLuckyAwardWinUI/btnBack", screen);
                    Assert.Equal(points + 200, PlayerCashPoint.inst.amount);

                    // Opening doubles the shown award to x400 and adds the gold window, yet the
                    // total gain is 400, so only the extra 200 is credited.
                    Click("Top/SuperLuckyAwardWinUI/win/btnOpen");
                    screen = Host.Screen();
                    Assert.Contains("Top/SuperLuckyAwardWinUI/win/amount  GTextField  \"x400\"", screen);
                    Assert.Contains("TopTop/HongbaoAwardGoldWinUI/win/amount  GTextField  \"x400\"", screen);
                    Assert.Equal(points + 400, PlayerCashPoint.inst.amount);
                    Assert.True(Host.Command("wait 3"));
                    Assert.DoesNotContain("AwardGoldWinUI", Host.Screen());
                    Assert.DoesNotContain("SuperLuckyAwardWinUI", Host.Screen());
                    // The exchange slot still shows nine Huawei shards; the gold spin took none.
                    Assert.Contains(L + "duihuan1/title  GTextField  \"华为P30pro碎片x9\"", Host.Screen());

                    // Nine shards are refused with a not-enough tip.
                    Click(L + "duihuan1/btnDuihuan");
                    Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"碎片不足！\"", Host.Screen());
                }
                finally { End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void LuckyDrawSectionResetsTheSpinsAndCheatsThemFree()
        {
            Isolated.Run(s =>
            {
                try
                {
                    BootWithSpinsSpent(s, DateTime.Today);
                    Click("Sprite/MainUI/level");
                    // With the lucky-draw window never opened, reset only shows a tip asking to
                    // enter the activity page first.
                    Click(T + "superLucky/btnReset");
                    Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"请进入活动页后，再使用此功能\"", Host.Screen());

                    new SuperLuckyWin();
                    Assert.True(Host.Command("wait 1"));
                    Assert.Contains(L + "leftTimes/info  GTextField  \"明天再来重置10次免费次数！\"", Host.Screen());
                    // Once the window has been opened and closed, the same button resets the day's
                    // spins.
                    Click("Top/SuperLuckyWinUI/win/btnClose");
                    Click(T + "superLucky/btnReset");
                    Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"已重置活动抽奖次数\"", Host.Screen());
                    // Cheat mode is on after this click; its label then offers switching back to
                    // normal spending.
                    Click(T + "superLucky/chkCheat");
                    Assert.Contains(T + "superLucky/chkCheat  GButton  \"抽奖次数设置为正常消耗\"", Host.Screen());

                    new SuperLuckyWin();
                    Assert.True(Host.Command("wait 1"));
                    Assert.Contains(L + "leftTimes/info  GTextField  \"剩余免费抽奖次数：2\"", Host.Screen());
                    // A cheat spin leaves two free spins and the used count at 0, showing reset
                    // cleared the ten used spins and the spin cost nothing.
                    Click(L + "choujiang/btnChoujiang");
                    Assert.True(Host.Command("wait 8"));
                    Assert.Contains(L + "leftTimes/info  GTextField  \"剩余免费抽奖次数：2\"", Host.Screen());
                    Assert.Equal(0, PlayerPrefs.GetInt("superlucky_chancesUsed"));
                }
                finally { End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void CashSectionSetsTheCashValuesAndForcesCashTasksDone()
        {
            Isolated.Run(s =>
            {
                try
                {
                    BootWithTime(s);
                    Click("Sprite/MainUI/level");
                    const string C = T + "setCashPoint/";
                    // Each input and OK pair sets one value directly: 20 becomes the normal-mode
                    // total as typed, likewise 1.5, 3 and 7 below.
                    Type(C + "input4", "20");
                    Click(C + "btnOK4");
                    Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"已设置普通关卡模式过关获得的红包总金额\"", Host.Screen());
                    Assert.Equal(20f, PlayerCashPoint.inst.cashOfNormalMode.gotTotal);
                    Type(C + "input1", "1.5");
                    Click(C + "btnOK1");
                    Assert.Equal(1.5f, PlayerCashPoint.inst.cashOfUnlockTank.gotTotal);
                    Type(C + "input31", "3");
                    Click(C + "btnOK31");
                    Assert.Equal(3, PlayerCashPoint.inst.endlessCountToday);
                    Type(C + "input6", "7");
                    Click(C + "btnOK6");
                    Assert.Equal(7, PlayerCashPoint.inst.videoNums);

                    // A negative value is refused with a tip and the field is emptied; the screen
                    // line ends right after the type, with no text.
                    Type(C + "input5", "-1");
                    Click(C + "btnOK5");
                    Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"请输入非负数\"", Host.Screen());
                    Assert.Contains(C + "input5  GTextInput\n", Host.Screen());
                    // The lucky-user value is scaled by 100: entering 50 sets maxBalance to 5000.
                    Type(C + "input5", "50");
                    Click(C + "btnOK5");
                    Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"已设置为幸运用户\"", Host.Screen());
                    Assert.Equal(5000, PlayerCashPoint.inst.maxBalance);

                    // Task id 99 is refused; id 5 is then marked done.
                    Type(C + "input7", "99");
                    Click(C + "btnOK7");
                    Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"请输入正确的红包任务ID\"", Host.Screen());
                    Type(C + "input7", "5");
                    Click(C + "btnOK7");
                    Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"已设置红包任务达成\"", Host.Screen());
                    Click(T + "win/btnClose");
                    Click("Sprite/MainUI/btnsRightTop/btnHongbao");
                    // The red packet task list shows an item in state 1 whose taskId field reads
                    // 5.
                    Assert.Matches(@"HongbaoTaskItem#\d+  GComponent  \[state=1\]\n\S+/taskId  GTextField  ""5""", Host.Screen());
                    Click("TopTop/HongbaoTaskWinUI/win/win/btnClose");

                    // 15 of the new player's packet + 20 + 1.5.
                    Click("Sprite/MainUI/btnsRightTop/CashPoint/btnTixian");
                    Assert.Contains("TopTop/HongbaoTixian2WinUI/win/infos/total  GTextField  \"合计36.5元\"", Host.Screen());
                    Click("TopTop/HongbaoTixian2WinUI/win/btnBack");

                    Click("Sprite/MainUI/level");
                    // btnClear7 empties the forced-done task list again.
                    Click(C + "btnClear7");
                    Assert.Empty(GameTest.doneCashTaskIds);
                }
                finally { End(); }
            }, Isolated.NewSave());
        }
    }
}
