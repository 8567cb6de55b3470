/*
 * Runs the cash red-packet features end to end: the switch that shows them, the packets for new
 * players, tank unlocks, level-ups, tasks, stages and the lab, and withdrawal. Boot starts the
 * HongbaoServer Server on a free port and passes its address, the channel and the switch to the
 * game in environment variables before Host.Boot. End stops the server and removes those
 * variables, and every Boot here is paired with End in a finally so the next run starts clean. Two
 * tests boot the same save a second time to check what was stored, and Server.UserOf and
 * Server.events show what the game sent.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using HongbaoServer;
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    public class RedPacketTests
    {
        // Starts the red-packet server stand-in on a free port, points the settings at it and boots the game
        // until the network time has come (the time request runs in real time, the frames do not).
        internal static void Boot(string save, string channel = "", string redPacketSwitch = "", bool server = true, bool redPacketServer = true)
        {
            // An empty channel and switch leave the cash features on once the network time is
            // known, as the first test shows.
            Environment.SetEnvironmentVariable("WB_CHANNEL", channel);
            Environment.SetEnvironmentVariable("WB_REDPACKET_SWITCH", redPacketSwitch);
            if (server)
            {
                // Port 0 asks for any free port, and the returned port builds both URLs. When
                // redPacketServer is false, only the time request reaches this server; the
                // red-packet address points at port 1, and the withdrawal window then shows its
                // local tiers.
                int port = Server.Start(0);
                Environment.SetEnvironmentVariable("HITBALL_TIME_URL", "http://127.0.0.1:" + port + "/getTime");
                Environment.SetEnvironmentVariable("HITBALL_SERVER", "http://127.0.0.1:" + (redPacketServer ? port : 1));
            }
            Host.Boot(save);
            // The loop runs at most 250 × 20 ms = 5 s of real time. Each turn sleeps so the
            // real-time request can finish, then steps one 0.02 s frame so the game sees the
            // reply. With server false it is skipped, and hasDetectDateTime stays false.
            for (int i = 0; server && !GameCtrl.hasDetectDateTime && i < 250; i++)
            {
                Thread.Sleep(20);
                EngineLoop.Step(0.02f);
            }
            Assert.True(Host.Command("wait 1"));
        }

        internal static void End()
        {
            // Setting each variable to null removes it from the process environment, so later
            // boots see none of these settings.
            Server.Stop();
            foreach (string name in new[] { "WB_CHANNEL", "WB_REDPACKET_SWITCH", "HITBALL_TIME_URL", "HITBALL_SERVER" })
                Environment.SetEnvironmentVariable(name, null);
        }

        static void Click(string path)
        {
            Assert.True(Host.Command("click " + path), path);
        }

        // The path of the cash task's item in the open task list.
        static string TaskItem(int taskId)
        {
            // Group 1 captures the item path, with or without a "#n" suffix. The closing quote
            // after the id keeps task 3 from matching "30". The method returns null when no listed
            // item shows the id, such as after its reward was taken.
            Match m = Regex.Match(Host.Screen(), @"(TopTop/HongbaoTaskWinUI/win/list/HongbaoTaskItem[#\d]*)/taskId  GTextField  """ + taskId + "\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        [Fact]
        public void CashSwitchShowsTheCashButtonsOnlyWhenOn()
        {
            Isolated.Run(s =>
            {
                try
                {
                    Boot(s);
                    string screen = Host.Screen();
                    // With the network time known and the default settings, the cash buttons
                    // appear, the cash-point start button replaces the plain one, and no overseas
                    // "Hw" window shows.
                    Assert.True(PlayerCashPoint.isEnabled);
                    Assert.Contains("Sprite/MainUI/btnsRightTop/CashPoint/btnTixian  GButton", screen);
                    Assert.Contains("Sprite/MainUI/btnsRightTop/hongbao  GGraph", screen);
                    Assert.Contains("Sprite/MainUI/btnStartGameCashPoint/btnStart  GButton", screen);
                    Assert.DoesNotContain("Sprite/MainUI/btnStartGame/", screen);
                    Assert.DoesNotContain("Hw", screen);
                }
                finally { End(); }
            }, Isolated.NewSave());
            // A channel without "test" reads the switch; 0 keeps it off.
            Isolated.Run(s =>
            {
                try
                {
                    // A channel without "test", with the switch set to "0", keeps everything off
                    // and shows the plain start button.
                    Boot(s, "xiaomi", "0");
                    string screen = Host.Screen();
                    Assert.False(PlayerCashPoint.isEnabled);
                    Assert.DoesNotContain("CashPoint", screen);
                    Assert.DoesNotContain("btnsRightTop/hongbao", screen);
                    Assert.Contains("Sprite/MainUI/btnStartGame/btnStart  GButton", screen);
                    Assert.DoesNotContain("HongbaoCashWinUI", screen);
                }
                finally { End(); }
            }, Isolated.NewSave());
            // Without the network time the switch waits, even in test mode, and nothing is sent.
            Isolated.Run(s =>
            {
                try
                {
                    // With no server there is no network time, so even 10 more seconds leave the
                    // switch closed.
                    Boot(s, server: false);
                    Assert.True(Host.Command("wait 10"));
                    Assert.False(GameCtrl.hasDetectDateTime);
                    Assert.False(PlayerCashPoint.isEnabled);
                    Assert.DoesNotContain("CashPoint", Host.Screen());
                }
                finally { End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void NewPlayerTankUnlockAndLevelUpPacketsOpenAndCredit()
        {
            Isolated.Run(s =>
            {
                try
                {
                    Boot(s);
                    // The new player's packet opens by itself within 6 s and credits 15.
                    Assert.Contains("TopTop/HongbaoCashWinUI/win/amount  GTextField  \"新人红包\"", Host.Screen());
                    Assert.True(Host.Command("wait 6"));
                    Assert.Contains("TopTop/HongbaoCashOpenedWinUI/win/amount  GTextField  \"15元\"", Host.Screen());
                    Assert.Equal(15f, PlayerCashPoint.inst.cash);
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");

                    // Tank 2 brings the free packet, which opens by itself.
                    Assert.True(Host.Command("drag Sprite/MainUI/place/tanks/TankSlot/tank Sprite/MainUI/place/tanks/TankSlot#2/tank"));
                    Assert.Contains("TopTop/HongbaoCashWinUI/win/tipMsg  GTextField  \"合成新坦克可获得红包\"", Host.Screen());
                    Assert.True(Host.Command("wait 6"));
                    float tank = PlayerCashPoint.inst.cashOfUnlockTank.gotTotal;
                    Assert.InRange(tank, 1f, 2f);
                    Assert.Contains("TopTop/HongbaoCashOpenedWinUI/win/amount  GTextField  \"" + tank.ToString("0.##") + "元\"", Host.Screen());
                    // Float sums such as 15 + tank are not exact, so cash is compared to 3 decimal
                    // places.
                    Assert.Equal(15f + tank, PlayerCashPoint.inst.cash, 3);
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");

                    // Level 2 pays 0.5 at once and 0.5 more after the double video.
                    PlayerData.me.AddExp(1);
                    Assert.True(Host.Command("wait 1"));
                    Assert.Contains("TopTop/HongbaoCashOpenedWinUI/win/amount  GTextField  \"0.5元\"", Host.Screen());
                    Assert.Equal(15.5f + tank, PlayerCashPoint.inst.cash, 3);
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnGet2");
                    string screen = Host.Screen();
                    Assert.Contains("TopTop/HongbaoCashOpenedWinUI/win/amount  GTextField  \"1元\"", screen);
                    Assert.Contains("TopTop/HongbaoCashOpenedWinUI/win/btnTixian  GButton", screen);
                    Assert.Equal(16f + tank, PlayerCashPoint.inst.cash, 3);
                }
                finally { End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void CashTasksGoClaimAndClaimAfterVideo()
        {
            // The save is created up front so that the second Isolated.Run reopens it.
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                try
                {
                    Boot(s);
                    Assert.True(Host.Command("wait 6"));
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");
                    Click("Sprite/MainUI/btnsRightTop/btnHongbao");
                    // State 0 means the task is still in progress, so btnGet fails. btnGo closes
                    // the task list and leads to the sign-in window, where one sign-in completes
                    // task 3.
                    Assert.Contains(TaskItem(3) + "  GComponent  [state=0]", Host.Screen());
                    Assert.False(Host.Command("click " + TaskItem(3) + "/btnGet"));
                    Click(TaskItem(3) + "/btnGo");
                    Assert.DoesNotContain("HongbaoTaskWinUI", Host.Screen());
                    Click("Window/SignWinUI/win/btnGet");
                    Assert.True(Host.Command("wait 2"));
                    Click("Window/CongratulationWinUI/win/btnOK");
                    Assert.True(Host.Command("wait 1"));

                    // Signed once: task 3 is done and wants a video.
                    Click("Sprite/MainUI/btnsRightTop/btnHongbao");
                    // State 2 means done but waiting for the video. btnGetAd removes the task from
                    // the list, and its packet credits 0.6, giving 15.6.
                    Assert.Contains(TaskItem(3) + "  GComponent  [state=2]", Host.Screen());
                    Click(TaskItem(3) + "/btnGetAd");
                    Assert.Null(TaskItem(3));
                    Assert.Contains("TopTop/HongbaoCashWinUI/win/tipMsg  GTextField  \"完成任务可获得红包\"", Host.Screen());
                    Assert.True(Host.Command("wait 5"));
                    Assert.Contains("TopTop/HongbaoCashOpenedWinUI/win/amount  GTextField  \"0.6元\"", Host.Screen());
                    Assert.Equal(15.6f, PlayerCashPoint.inst.cash, 3);
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");

                    // Task 5 marked done by the test panel's list: a plain claim.
                    GameTest.doneCashTaskIds.Add(5);
                    Click("TopTop/HongbaoTaskWinUI/win/win/btnClose");
                    Click("Sprite/MainUI/btnsRightTop/btnHongbao");
                    Assert.Contains(TaskItem(5) + "  GComponent  [state=1]", Host.Screen());
                    Click(TaskItem(5) + "/btnGet");
                    Assert.Null(TaskItem(5));
                    Assert.Equal(15.9f, PlayerCashPoint.inst.cash, 3);
                    // "quit" ends the session. The second run then boots the same save directly,
                    // with no server and with End's cleared variables, so only stored state is
                    // checked.
                    Assert.True(Host.Command("quit"));
                }
                finally { End(); }
            }, save);
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Assert.Equal(CashTaskState.GotReward, PlayerCashTask.inst.getTaskInfo(3).state);
                Assert.Equal(CashTaskState.GotReward, PlayerCashTask.inst.getTaskInfo(5).state);
                Assert.Equal(CashTaskState.Doing, PlayerCashTask.inst.getTaskInfo(1).state);
                Assert.Equal(15.9f, PlayerCashPoint.inst.cash, 3);
            }, save);
        }

        [Fact]
        public void WithdrawalFollowsTheTierRulesAndTheServer()
        {
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                try
                {
                    // After 3 s the new player's packet has opened, and its withdraw button leads
                    // to the tier window.
                    Boot(s);
                    Assert.True(Host.Command("wait 3"));
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnTixian");
                    const string win = "TopTop/HongbaoTixian2WinUI/win/";
                    const string tier = win + "jine0/amountList/HongbaoJineButton";
                    string screen = Host.Screen();
                    // The tiers are 0.3 (marked as needing a level-5 tank), 10 and 30. The server
                    // balance of 1500 is the 15 in hundredths.
                    Assert.Contains(win + "infos/total  GTextField  \"合计15元\"", screen);
                    Assert.Contains(tier + "  GButton  \"0.3元\"", screen);
                    Assert.Contains(tier + "/mark  GTextField  \"5级坦克\"", screen);
                    Assert.Contains(tier + "#2  GButton  \"10元\"", screen);
                    Assert.Contains(tier + "#3  GButton  \"30元\"", screen);
                    Assert.Contains(win + "sugg_desc  GComponent  [noDesc=1]", screen);
                    Assert.Equal(1500, Server.UserOf("").balance);

                    // The tank-level tier, preselected, needs a level 5 tank.
                    Click(win + "btnTixian");
                    Assert.Contains("/tip  GLabel  \"未达成目标\"", Host.Screen());

                    Click(tier + "#2");
                    // Withdrawing 10 takes cash from 15 to 5 and the server balance from 1500 to
                    // 500, adds one history entry, and records a WeChat login.
                    Click(win + "btnTixian");
                    screen = Host.Screen();
                    Assert.Contains("/tip  GLabel  \"提现成功\"", screen);
                    Assert.Contains(win + "infos/cash  GTextField  \"现金5元\"", screen);
                    Assert.Equal(5f, PlayerCashPoint.inst.cash, 3);
                    // All of it came from the new player's packet: what is left goes to the tank source.
                    Assert.Equal(5f, PlayerCashPoint.inst.cashOfUnlockTank.gotTotal, 3);
                    // The normal-mode source gets none of the remainder.
                    Assert.Equal(0f, PlayerCashPoint.inst.cashOfNormalMode.gotTotal);
                    Assert.True(HongbaoData.tixianConfigs[1].isComplete);
                    Assert.Contains("\"openid\"", GameData.GetString("wechat_userinfo"));
                    Assert.Equal(500, Server.UserOf("").balance);
                    Assert.Single(Server.UserOf("").history);
                    Assert.Contains("wxLogin=success", Server.events);

                    // The completed 10 tier now refuses. The 30 tier exceeds the 5 left, so it is
                    // refused as insufficient, and no second history entry is sent.
                    Click(tier + "#2");
                    Assert.Contains("/tip  GLabel  \"已不可再提现\"", Host.Screen());
                    Click(tier + "#3");
                    Click(win + "btnTixian");
                    Assert.Contains("/tip  GLabel  \"余额不足\"", Host.Screen());
                    Assert.Single(Server.UserOf("").history);

                    Click(win + "infos/btnRecord");
                    screen = Host.Screen();
                    // The record window lists only the single 10 withdrawal.
                    Assert.Contains("TopTop/HongbaoRecordWinUI/win  GComponent  [noRecord=0]", screen);
                    Assert.Contains("TopTop/HongbaoRecordWinUI/win/list/HongbaoRecordItem/jine  GTextField  \"10\"", screen);
                    Assert.DoesNotContain("HongbaoRecordItem#2", screen);

                    // Every tier withdrawn: the window opens with none chosen and withdraws nothing.
                    foreach (TixianConfigActivity conf in HongbaoData.tixianConfigs) conf.isComplete = true;
                    // The window is reached again by closing the record and going back. It lists
                    // the tiers but withdraws nothing, and the history stays at one entry.
                    Click("TopTop/HongbaoRecordWinUI/win/btnClose");
                    Click(win + "btnBack");
                    Click("Sprite/MainUI/btnsRightTop/CashPoint/btnTixian");
                    Assert.Contains(tier + "#2  GButton  \"10元\"", Host.Screen());
                    Click(win + "btnTixian");
                    Assert.Contains("/tip  GLabel  \"不可提现\"", Host.Screen());
                    Assert.Single(Server.UserOf("").history);

                    // Withdrawn down to 0: the next start does not give the new player's packet again.
                    PlayerCashPoint.inst.DoTixian(5f);
                    Assert.True(Host.Command("wait 1"));
                }
                finally { End(); }
            }, save);
            Isolated.Run(s =>
            {
                try
                {
                    // The second boot opens no new player's packet, and cash stays at the 0 left
                    // by DoTixian(5).
                    Boot(s);
                    Assert.True(Host.Command("wait 3"));
                    Assert.DoesNotContain("HongbaoCashWinUI", Host.Screen());
                    Assert.Equal(0f, PlayerCashPoint.inst.cash);
                }
                finally { End(); }
            }, save);
        }

        [Fact]
        public void WithdrawalFallsBackToLocalTiersAndOpensItsPages()
        {
            Isolated.Run(s =>
            {
                // The original error writer is kept so the finally can restore it even when an
                // assertion fails.
                System.IO.TextWriter err = Console.Error;
                System.IO.StringWriter log = new System.IO.StringWriter();
                try
                {
                    // With the red-packet address unreachable, the window shows the local 100 and
                    // 200 tiers and the description panel (noDesc=0). Cash of 15 is then too
                    // little.
                    Boot(s, redPacketServer: false);
                    Assert.True(Host.Command("wait 6"));
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");
                    Click("Sprite/MainUI/btnsRightTop/CashPoint/btnTixian");
                    const string win = "TopTop/HongbaoTixian2WinUI/win/";
                    string screen = Host.Screen();
                    Assert.Contains(win + "jine0/amountList/HongbaoJineButton  GButton  \"100元\"", screen);
                    Assert.Contains(win + "jine0/amountList/HongbaoJineButton#3  GButton  \"200元\"", screen);
                    Assert.Contains(win + "sugg_desc  GComponent  [noDesc=0]", screen);
                    Click(win + "btnTixian");
                    Assert.Contains("/tip  GLabel  \"余额不足\"", Host.Screen());

                    // Console.Error is captured for the three page buttons, each of which writes a
                    // line naming the page it opens. Those lines are checked after the writer is
                    // restored.
                    Console.SetError(log);
                    Click(win + "sugg_desc/btnProtocol");
                    Click(win + "sugg_desc/btnDesc");
                    Click(win + "sugg_desc/btnSugg");
                    Console.SetError(err);
                    Assert.Contains("user agreement page", log.ToString());
                    Assert.Contains("activity page 提现说明 http://withdraw.example/tx/txsm.html?appid=", log.ToString());
                    Assert.Contains("feedback page", log.ToString());
                    // btnZhuanqian opens its own window, and after that closes, btnBack closes the
                    // withdraw window.
                    Click(win + "btnZhuanqian");
                    Assert.Contains("TopTop/HongbaoZhuanqianWinUI/win", Host.Screen());
                    Click("TopTop/HongbaoZhuanqianWinUI/win/btnClose");
                    Click(win + "btnBack");
                    Assert.DoesNotContain("HongbaoTixian2WinUI", Host.Screen());
                }
                finally { Console.SetError(err); End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void StageEndlessAndLabPacketsCreditTopUpAndDouble()
        {
            Isolated.Run(s =>
            {
                try
                {
                    Boot(s);
                    Assert.True(Host.Command("wait 6"));
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");

                    // All normal chapters cleared: credited at once, again after the double video.
                    float x = PlayerCashPoint.inst.cashOfNormalMode.GetNext();
                    Assert.InRange(x, 0.3f, 0.8f);
                    string closed = null;
                    HongbaoStageNormalWin.Show(x, opened => closed = "closed " + opened);
                    Assert.True(Host.Command("wait 1"));
                    Assert.Equal(x, PlayerCashPoint.inst.cashOfNormalMode.gotTotal, 3);
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnGet2");
                    Assert.Contains("TopTop/HongbaoCashOpenedWinUI/win/amount  GTextField  \"" + (x * 2).ToString("0.##") + "元\"", Host.Screen());
                    Assert.Equal(2 * x, PlayerCashPoint.inst.cashOfNormalMode.gotTotal, 3);
                    Assert.True(Host.Command("wait 3"));
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");
                    Assert.Equal("closed True", closed);

                    // Endless chapter with 6 yuan: the tip tells what is missing for the 10 tier, and the
                    // packet tops the cash up by 5 instead of its own amount.
                    PlayerCashPoint.inst.cash = 6f;
                    HongbaoStageEndlessWin.Show(0.2f, null);
                    Assert.True(Host.Command("wait 1"));
                    Assert.Contains("TopTop/HongbaoCashWinUI/tipNeed/desc  GTextField  \"还差4元可提现\"", Host.Screen());
                    Click("TopTop/HongbaoCashWinUI/win/bg/btnOpen");
                    Assert.Contains("TopTop/HongbaoCashOpenedWinUI/win/amount  GTextField  \"5元\"", Host.Screen());
                    Assert.Equal(11f, PlayerCashPoint.inst.cash, 3);
                    Assert.Equal(0f, PlayerCashPoint.inst.cashOfEndlessMode.gotTotal);
                    Assert.True(Host.Command("wait 3"));
                    Click("TopTop/HongbaoCashOpenedWinUI/win/btnClose");

                    // Lab task coins: paid when shown, paid again after the video.
                    new HongbaoLabTaskWin(1000);
                    Assert.True(Host.Command("wait 1"));
                    Assert.Equal(1000, PlayerCashPoint.inst.amount);
                    Click("TopTop/HongbaoGoldWinUI/win/bg/btnOpen");
                    Assert.Contains("TopTop/HongbaoAwardGoldWinUI/win/amount  GTextField  \"x2000\"", Host.Screen());
                    Assert.Equal(2000, PlayerCashPoint.inst.amount);
                    Assert.True(Host.Command("wait 3"));
                    // The task button is always on screen, so its path is removed first. Any
                    // "Hongbao" left then means a packet window is still open.
                    Assert.DoesNotContain("Hongbao", Host.Screen().Replace("Sprite/MainUI/btnsRightTop/btnHongbao", ""));
                }
                finally { End(); }
            }, Isolated.NewSave());
        }

        [Fact]
        public void OverseasChannelOpensTheUsdWindows()
        {
            Isolated.Run(s =>
            {
                try
                {
                    // A channel with the switch set to "1" uses the overseas USD windows. The
                    // collect window shows 15.00, the balance button matches, and the domestic
                    // CashPoint is absent.
                    Boot(s, "google", "1");
                    Assert.True(Host.Command("wait 3"));
                    string screen = Host.Screen();
                    Assert.Contains("TopTop/HwHongbaoCollectWinUI/win/amount  GTextField  \"15.00[size=35]USD[/size]\"", screen);
                    Assert.Contains("Sprite/MainUI/btnsRightTop/btnHwHongbaoBalance/title  GTextField  \"15.00\"", screen);
                    Assert.DoesNotContain("btnsRightTop/CashPoint", screen);
                    Click("TopTop/HwHongbaoCollectWinUI/win/win/btnClose");

                    // Two exp bring a level-up packet of 0.50 USD, credited by btnCollect, giving
                    // 15.5. LevelUpWin then opens and is closed.
                    PlayerData.me.AddExp(2);
                    Assert.True(Host.Command("wait 1"));
                    Click("TopTop/HwHongbaoCollectWinUI/win/btnCollect");
                    Assert.Contains("TopTop/HwHongbaoCollectWinUI/win/amount  GTextField  \"0.50[size=35]USD[/size]\"", Host.Screen());
                    Assert.Equal(15.5f, PlayerCashPoint.inst.cash, 3);
                    Click("TopTop/HwHongbaoCollectWinUI/win/win/btnClose");
                    Assert.True(Host.Command("wait 2"));
                    Click("Window/LevelUpWinUI/win/btnOK");

                    Click("Sprite/MainUI/btnsRightTop/btnHwHongbaoBalance");
                    Assert.Contains("TopTop/HwHongbaoTixianWinUI/win/amount  GTextField  \"15.50[size=35]USD[/size]\"", Host.Screen());
                    // Cashing out 15.50 is refused, since 30 USD is the minimum.
                    Click("TopTop/HwHongbaoTixianWinUI/win/btnCashOut");
                    Assert.Contains("/tip  GLabel  \"Must reach 30 USD!\"", Host.Screen());
                    Click("TopTop/HwHongbaoTixianWinUI/win/win/btnClose");
                    Click("Sprite/MainUI/left/btnHwHowToEarn");
                    Assert.Contains("TopTop/HwHongbaoHowToEarnWinUI/win", Host.Screen());
                    Click("TopTop/HwHongbaoHowToEarnWinUI/win/win/btnClose");
                    Click("Sprite/MainUI/btnsRightTop/btnHwHongbaoTask");
                    screen = Host.Screen();
                    Assert.Contains("TopTop/HongbaoTaskWinUI/win/list", screen);
                    // The overseas task button opens the same task list, but without its "hb"
                    // part.
                    Assert.DoesNotContain("TopTop/HongbaoTaskWinUI/win/hb", screen);
                }
                finally { End(); }
            }, Isolated.NewSave());
        }
    }
}
