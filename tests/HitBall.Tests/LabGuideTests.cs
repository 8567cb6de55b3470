/*
 * Checks the main guides, the laboratory guides, the lab window, lab tasks and energy bottles by
 * booting the game on seeded saves and driving it with host commands. Save writes PlayerPrefs
 * ints, space-separated rather than comma-separated as in BattleTests, and by default today's
 * sign-in date, all before Host.Boot. The PLAYER and guide constants are combined per test to
 * choose which guides are already done. Tests of persistence run Isolated.Run twice on one save
 * folder, so the second boot sees only what the first wrote to disk, with all static state fresh.
 */
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    public class LabGuideTests
    {
        // Writes a save as the game keeps it (PlayerPrefs), before the first boot on it; signed in today unless told not.
        static void Save(string save, string ints, bool signed = true)
        {
            // Set first so that the writes below go to this save folder, the one later given to
            // Host.Boot.
            EngineLoop.persistentDataPath = save;
            // Pairs are split on single spaces, so the constants are joined with " ". A later pair
            // for the same key overwrites an earlier one, as "level=7" does after PLAYER's
            // "level=5".
            foreach (string pair in ints.Split(' '))
                PlayerPrefs.SetInt(pair.Split('=')[0], int.Parse(pair.Split('=')[1]));
            // Today's date is written in the current culture's short format. With signed false no
            // date is written, and the counters test then has a sign-in window to close after
            // boot.
            if (signed)
                PlayerPrefs.SetString("signedLastDay", System.DateTime.Today.ToShortDateString());
            PlayerPrefs.Save();
        }

        // A returning player at level 5 with two level-1 tanks; the main guides end with 17, shown with cash points on.
        const string PLAYER = "isNewPlayer=0 level=5 tankPlane1=1 tankPlane2=1";
        const string MAIN_GUIDES_DONE = "HIT_BALL_guide1=1 HIT_BALL_guide2=1 HIT_BALL_guide3=1 HIT_BALL_guide4=1 HIT_BALL_guide17=1";
        /// <summary>
        /// Adds guides 14, 15 and 16; the tests that walk the lab guides seed MAIN_GUIDES_DONE
        /// alone.
        /// </summary>
        const string ALL_GUIDES_DONE = MAIN_GUIDES_DONE + " HIT_BALL_guide14=1 HIT_BALL_guide15=1 HIT_BALL_guide16=1";

        static void Click(string path)
        {
            // The path doubles as the failure message, so a refused click names what was missing.
            Assert.True(Host.Command("click " + path), path);
        }

        [Fact]
        public void MainGuidesLeadANewPlayerStepByStepAndStayDoneAfterRestart()
        {
            // Created outside both runs so that the second boot reads what the first one saved.
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                // Nothing is seeded: this is a brand-new player, who is shown the start-game
                // guide.
                Host.Boot(s);
                Assert.Contains("Guide/GuideUI_Main_StartGame/op", Host.Screen());
                Click("Sprite/MainUI/btnStartGame/btnStart");
                Assert.DoesNotContain("Guide/GuideUI", Host.Screen());
                Assert.Contains("Sprite/BattleUI", Host.Screen());
                // Leaves the battle directly through GameCtrl instead of playing it, then waits
                // for the main screen.
                GameCtrl.GoMainScene();
                Assert.True(Host.Command("wait 1"));

                Assert.Contains("Guide/GuideUI_Main_BuyTank/op", Host.Screen());
                // Fixes Unity's random sequence before the purchase so that its outcome repeats
                // from run to run.
                Random.InitState(2);
                Click("Sprite/MainUI/buyTank");
                string screen = Host.Screen();
                Assert.DoesNotContain("GuideUI_Main_BuyTank", screen);
                Assert.Contains("Guide/GuideUI_Main_MergeTank/op", screen);

                // Dragging the first slot's tank onto slot #2's tank merges them; two seconds
                // later the merge guide is gone and the new-tank window shows.
                Assert.True(Host.Command("drag Sprite/MainUI/place/tanks/TankSlot/tank Sprite/MainUI/place/tanks/TankSlot#2/tank"));
                Assert.True(Host.Command("wait 2"));
                Assert.DoesNotContain("GuideUI_Main_MergeTank", Host.Screen());
                Click("Window/NewTankWinUI/win/btnOK");
                Assert.True(Host.Command("wait 2"));
                Assert.Contains("Guide/GuideUI_Main_SellTank/op", Host.Screen());

                // Selling the merged tank ends the guides: no level-1 tank icon remains and the
                // sell guide counts as done.
                Assert.True(Host.Command("drag Sprite/MainUI/place/tanks/TankSlot#2/tank Sprite/MainUI/sell"));
                Assert.DoesNotContain("Guide/GuideUI", Host.Screen());
                Assert.DoesNotContain("/tank  GLabel  icon=ui://HitBall/tank_icon_01", Host.Screen());
                Assert.True(PlayerGuide.inst.isGuideDone(PlayerGuide.GUIDE_MAIN_SELL_TANK));
                // Quits before the second boot on the same save.
                Assert.True(Host.Command("quit"));
            }, save);
            Isolated.Run(s =>
            {
                Host.Boot(s);
                // Two seconds after the restart, no guide has come back.
                Assert.True(Host.Command("wait 2"));
                Assert.DoesNotContain("Guide/GuideUI", Host.Screen());
            }, save);
        }
        [Fact]
        public void LabGuidesLeadFromTheLabButtonToTheFirstTaskAndStayDoneAfterRestart()
        {
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                // The main guides are done and the lab guides are not, so the first lab guide
                // points at the lab button.
                Save(s, PLAYER + " " + MAIN_GUIDES_DONE);
                Host.Boot(s);
                Assert.Contains("Guide/GuideUI_Main_LabOpen/op", Host.Screen());
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                string screen = Host.Screen();
                Assert.DoesNotContain("GuideUI_Main_LabOpen", screen);
                Assert.Contains("Guide/GuideUI_Main_LabActivate/op", screen);
                // The lab window opens in state 2 under the activate guide.
                Assert.Contains("Window/LaboratoryWinUI/win  GComponent  [state=2]", screen);

                // Taking the task closes the window and opens the task screen with one row and the
                // task guide.
                Click("Window/LaboratoryWinUI/win/btnGetTask");
                screen = Host.Screen();
                Assert.DoesNotContain("GuideUI_Main_LabActivate", screen);
                Assert.DoesNotContain("LaboratoryWinUI", screen);
                Assert.Contains("Sprite/LabTaskUI/task/taskList/LabTaskRow", screen);
                Assert.Contains("Guide/GuideUI_Main_LabTask/btnOK", screen);

                Click("Guide/GuideUI_Main_LabTask/btnOK");
                Assert.DoesNotContain("Guide/GuideUI", Host.Screen());
                // Confirming the guide leaves the robot as the task under way.
                Assert.Equal(PlayerLab.ID_ROBOT, PlayerLab.inst.doingId);
            }, save);
            Isolated.Run(s =>
            {
                Host.Boot(s);
                // With a task under way, the lab button opens the task screen directly, and no
                // guide returns.
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                Assert.Contains("Sprite/LabTaskUI", Host.Screen());
                Assert.DoesNotContain("Guide/GuideUI", Host.Screen());
            }, save);
        }
        [Fact]
        public void LaboratoryBrowsesTheSkillsAndChoosesTheOneForBattle()
        {
            Isolated.Run(s =>
            {
                // Guides are done, lab_isLock2 is 0 and lab_usingId is 2, so the window opens on
                // the skill in use.
                Save(s, PLAYER + " " + ALL_GUIDES_DONE + " HIT_BALL_lab_isLock2=0 HIT_BALL_lab_usingId=2");
                Host.Boot(s);
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                // State 1 marks the skill in use: skill 2 at first, and skill 1 after btnUse.
                Assert.Contains("Window/LaboratoryWinUI/win  GComponent  [state=1]", Host.Screen());
                Assert.Contains("Window/LaboratoryWinUI/win/name  GTextField  \"机器人\"", Host.Screen());
                // btnLeft moves to the other skill, which is shown in state 0.
                Click("Window/LaboratoryWinUI/win/btnLeft");
                Assert.Contains("Window/LaboratoryWinUI/win  GComponent  [state=0]", Host.Screen());
                Assert.Contains("Window/LaboratoryWinUI/win/name  GTextField  \"黑洞\"", Host.Screen());
                Click("Window/LaboratoryWinUI/win/btnUse");
                Assert.Contains("Window/LaboratoryWinUI/win  GComponent  [state=1]", Host.Screen());
                Assert.Equal(1, PlayerLab.inst.usingId);
                // Two steps right from skill 1 reach a skill shown in state 3.
                Click("Window/LaboratoryWinUI/win/btnRight");
                Click("Window/LaboratoryWinUI/win/btnRight");
                Assert.Contains("Window/LaboratoryWinUI/win  GComponent  [state=3]", Host.Screen());
                // The close button sits in a nested "win" inside the window's "win".
                Click("Window/LaboratoryWinUI/win/win/btnClose");
                Assert.DoesNotContain("LaboratoryWinUI", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void LabTaskCountersGrowFromPlayAndDoneTasksAreClaimedForBottlesAndKeptAfterRestart()
        {
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                // level=7 overrides PLAYER's level=5, exp=7 is added, and no sign-in date is
                // written.
                Save(s, PLAYER + " " + ALL_GUIDES_DONE + " level=7 exp=7", false);
                Host.Boot(s);
                // The sign-in window opens by itself a second after boot and is closed before the
                // lab is visited.
                Assert.True(Host.Command("wait 1"));
                Click("Window/SignWinUI/win/win/btnClose");
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                Click("Window/LaboratoryWinUI/win/btnGetTask");
                // Taking the task shows 10 bottles.
                Assert.Contains("Sprite/LabTaskUI/energyCount  GLabel  \"10\"", Host.Screen());
                Click("Sprite/LabTaskUI/btnBack");

                // Signing in through the slider menu counts one SIGN_IN toward the task.
                Click("Sprite/MainUI/left/btnSlider");
                Click("Sprite/MainUI/left/btnSign");
                Click("Window/SignWinUI/win/btnGet");
                Assert.True(Host.Command("wait 1"));
                Click("Window/CongratulationWinUI/win/btnOK");
                Assert.True(Host.Command("wait 1"));
                // The merge takes the player from level 7 to 8; the new-tank and level-up windows
                // it opens are closed in turn.
                Assert.True(Host.Command("drag Sprite/MainUI/place/tanks/TankSlot/tank Sprite/MainUI/place/tanks/TankSlot#2/tank"));
                Assert.Equal(8, PlayerData.me.level);
                Assert.Equal(1UL, PlayerTask.doing.GetAmount(PlayerTask.SIGN_IN));
                Assert.True(Host.Command("wait 2"));
                Click("Window/NewTankWinUI/win/btnOK");
                Assert.True(Host.Command("wait 1"));
                Click("Window/LevelUpWinUI/win/btnOK");

                Click("Sprite/MainUI/btnsRightTop/btnLab");
                string screen = Host.Screen();
                // Reopened, the task screen shows 20 bottles and a claimable row for reaching
                // level 8.
                Assert.Contains("Sprite/LabTaskUI/energyCount  GLabel  \"20\"", screen);
                Assert.Contains("Sprite/LabTaskUI/task/taskList/LabTaskRow  GComponent  [cashpoint=0]  [state=1]", screen);
                Assert.Contains("Sprite/LabTaskUI/task/taskList/LabTaskRow/desc  GTextField  \"达到8级\"", screen);
                // Claiming adds 2 bottles (20 to 22) and leaves the task in GOT_AWARD.
                Click("Sprite/LabTaskUI/task/taskList/LabTaskRow/btnGetAward");
                screen = Host.Screen();
                Assert.Contains("Sprite/LabTaskUI/energyCount  GLabel  \"22\"", screen);
                Assert.DoesNotContain("LabTaskRow  GComponent  [cashpoint=0]  [state=1]", screen);
                Assert.Equal(PlayerTask.State.GOT_AWARD, PlayerTask.doing.GetState(PlayerTask.USER_LEVEL));

                // The free-bottle video stands at 3 of 3 today; one play adds 2 more (22 to 24)
                // and leaves 2 tries.
                Assert.Contains("Sprite/LabTaskUI/task/freeTimeLeft  GTextField  \"今日剩余3/3次\"", screen);
                Click("Sprite/LabTaskUI/task/btnPlay");
                Assert.Contains("Sprite/LabTaskUI/energyCount  GLabel  \"24\"", Host.Screen());
                Assert.Equal(2, PlayerFreeEnergyBottle.inst.GetTimesInfo());
            }, save);
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                // After the restart the count is 34, ten above the 24 left at quit, with no row
                // claimable and both task counters kept.
                Assert.Contains("Sprite/LabTaskUI/energyCount  GLabel  \"34\"", Host.Screen());
                Assert.DoesNotContain("[state=1]", Host.Screen());
                Assert.Equal(PlayerTask.State.GOT_AWARD, PlayerTask.doing.GetState(PlayerTask.USER_LEVEL));
                Assert.Equal(1UL, PlayerTask.doing.GetAmount(PlayerTask.SIGN_IN));
            }, save);
        }

        [Fact]
        public void EnoughBottlesActivateTheRobot()
        {
            Isolated.Run(s =>
            {
                // lab_doingId 2 puts the robot task under way from the start.
                Save(s, PLAYER + " " + ALL_GUIDES_DONE + " HIT_BALL_lab_doingId=2");
                Host.Boot(s);
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                // The activate button asks for 20, and the first tap on it is refused.
                Assert.Contains("Sprite/LabTaskUI/btns/btnActivate/component  GButton  \"20\"", Host.Screen());
                Assert.False(Host.Command("click Sprite/LabTaskUI/btns/btnActivate/component"));
                Click("Sprite/LabTaskUI/btnBack");
                // Once the task screen has been opened a second time the tap goes through, and the
                // count drops to 0.
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                Click("Sprite/LabTaskUI/btns/btnActivate/component");
                string screen = Host.Screen();
                Assert.Contains("Sprite/LabActivateUI", screen);
                Assert.Contains("Sprite/LabTaskUI/energyCount  GLabel  \"0\"", screen);
                Assert.DoesNotContain("Sprite/LabTaskUI/btns", screen);
                // A second later both lab screens are gone, and a congratulation window with
                // itemType 5 names the robot.
                Assert.True(Host.Command("wait 1"));
                screen = Host.Screen();
                Assert.DoesNotContain("Sprite/LabTaskUI", screen);
                Assert.DoesNotContain("Sprite/LabActivateUI", screen);
                Assert.Contains("Window/CongratulationWinUI/win  GComponent  [itemType=5]", screen);
                Assert.Contains("Window/CongratulationWinUI/win/name  GTextField  \"机器人\"", screen);
                Click("Window/CongratulationWinUI/win/btnOK");
                Assert.DoesNotContain("CongratulationWinUI", Host.Screen());
                // Confirming leaves the robot unlocked and in use, with no task under way and
                // PlayerTask.doing cleared.
                Assert.False(PlayerLab.Robot.isLocked);
                Assert.Equal(PlayerLab.ID_ROBOT, PlayerLab.inst.usingId);
                Assert.Equal(0, PlayerLab.inst.doingId);
                Assert.Null(PlayerTask.doing);
            }, Isolated.NewSave());
        }

        [Fact]
        public void RobotIsTriedForAVideo()
        {
            Isolated.Run(s =>
            {
                Save(s, PLAYER + " " + ALL_GUIDES_DONE + " HIT_BALL_lab_doingId=2");
                Host.Boot(s);
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                // ad=1 offers the trial; watching it sets usingId_AD to the robot and turns the
                // offer off, while the robot stays locked.
                Assert.Contains("Sprite/LabTaskUI/btns  GComponent  [ad=1]", Host.Screen());
                Click("Sprite/LabTaskUI/btns/btnPlay");
                Assert.Contains("Sprite/LabTaskUI/btns  GComponent  [ad=0]", Host.Screen());
                Assert.Equal(PlayerLab.ID_ROBOT, PlayerLab.inst.usingId_AD);
                Assert.True(PlayerLab.Robot.isLocked);
            }, Isolated.NewSave());
        }
        [Fact]
        public void BelowLevelFiveTheLabAndItsGuideWaitUnlessTheRobotIsActive()
        {
            Isolated.Run(s =>
            {
                // level=4 after PLAYER's level=5 lowers the player to 4. No guide shows, and the
                // lab button gives only a floating tip.
                Save(s, PLAYER + " " + MAIN_GUIDES_DONE + " level=4");
                Host.Boot(s);
                Assert.DoesNotContain("Guide/GuideUI", Host.Screen());
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                Assert.DoesNotContain("LaboratoryWinUI", Host.Screen());
                Assert.Contains("TopTop/TipFloatWinUI", Host.Screen());
            }, Isolated.NewSave());
            Isolated.Run(s =>
            {
                // The same level with lab_isLock2 at 0: the lab window opens, still with no guide.
                Save(s, PLAYER + " " + MAIN_GUIDES_DONE + " level=4 HIT_BALL_lab_isLock2=0");
                Host.Boot(s);
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                Assert.Contains("Window/LaboratoryWinUI", Host.Screen());
                Assert.DoesNotContain("Guide/GuideUI", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void FreeBottlesForAVideoStopAfterThreeADay()
        {
            Isolated.Run(s =>
            {
                Save(s, PLAYER + " " + ALL_GUIDES_DONE + " HIT_BALL_lab_doingId=2");
                Host.Boot(s);
                // Three rounds of opening the task screen, playing the video and going back use up
                // today's free tries.
                for (int i = 0; i < 3; i++)
                {
                    Click("Sprite/MainUI/btnsRightTop/btnLab");
                    Click("Sprite/LabTaskUI/task/btnPlay");
                    Click("Sprite/LabTaskUI/btnBack");
                }
                Click("Sprite/MainUI/btnsRightTop/btnLab");
                // On the fourth visit the video button is gone, and a click on it is refused.
                Assert.DoesNotContain("Sprite/LabTaskUI/task/btnPlay", Host.Screen());
                Assert.False(Host.Command("click Sprite/LabTaskUI/task/btnPlay"));
                // Four visits and three videos; in the counters test, each opening raised the
                // count by 10 and each video by 2.
                Assert.Equal(4 * 10 + 3 * 2, PlayerLab.inst.energyBottles);
            }, Isolated.NewSave());
        }
    }
}
