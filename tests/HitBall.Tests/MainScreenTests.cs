/*
 * Drives the game's main screen through Host commands and checks buying, merging, moving, selling,
 * gift boxes, income, the air drop, offline gold and the merge hint against both the screen dump
 * and PlayerData. Each test runs inside Isolated.Run on a new save. Boot prepares that save by
 * marking the guides done and writing PlayerPrefs before Host.Boot reads them, then closes the
 * sign-in window if it opened. Screen lines are matched as text: a node path, its type, then a
 * quoted title or fields such as icon, state and position. Same-named slots are told apart by "#n"
 * in their current order, which drags change, so TankAt reads plane ids from PlayerData instead.
 */
using System;
using FairyGUI;
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    public class MainScreenTests
    {
        /// <summary>
        /// Path prefix of the tank slots. The first slot appears as plain "TankSlot", the others as
        /// "TankSlot#2" and so on.
        /// </summary>
        const string Tanks = "Sprite/MainUI/place/tanks/";

        // Boots on a save whose guides are done (PlayerGuide's own call), with "key=int" and "key:text" prefs.
        static void Boot(string save, params string[] prefs)
        {
            // The save path is set before the guide and pref writes below, so those writes belong
            // to this save.
            EngineLoop.persistentDataPath = save;
            for (int i = 1; i <= PlayerGuide.GUID_COUNT; i++) PlayerGuide.inst.SetGuideDone(i);
            foreach (string pref in prefs)
            {
                // Only the first '=' splits. "level=4" is stored as the int 4, while "gold:100"
                // has no '=' and is stored as the text "100" under "gold". Text prefs split on
                // their first ':' only, so a date-time value keeps its own colons.
                string[] kv = pref.Split('=', 2);
                if (kv.Length == 2) PlayerPrefs.SetInt(kv[0], int.Parse(kv[1]));
                else PlayerPrefs.SetString(pref.Split(':', 2)[0], pref.Split(':', 2)[1]);
            }
            // Saved before Host.Boot so the booting game reads these values.
            PlayerPrefs.Save();
            Host.Boot(save);
            // the sign-in window opens on boot (its close button shows after 1.2 s) and takes the taps
            if (Host.Screen().Contains("Window/SignWinUI"))
            {
                // Runs only when the window is up. The wait lets its close button appear, and
                // closing it frees the main screen for the test's own taps.
                Run("wait 1");
                Run("click Window/SignWinUI/win/win/btnClose");
            }
        }

        static void Run(string line)
        {
            // Host.Command returns false when a command cannot be carried out, for example a click
            // on a button that a window covers. Passing the line as the message names the failing
            // command.
            Assert.True(Host.Command(line), line);
        }

        static long Gold()
        {
            // ToStringN always groups with commas, so removing them leaves digits that long.Parse
            // reads. For example, "19,500" becomes 19500.
            return long.Parse(PlayerData.me.gold.ToStringN().Replace(",", ""));
        }

        static int TankAt(int planeId)
        {
            PlayerTank tank = PlayerData.me.GetTankByPlaneId(planeId);
            // An empty plane reads as 0; otherwise the result is the tank level id placed there.
            return tank == null ? 0 : tank.tankId;
        }

        [Fact]
        public void SignWinOnAReturningPlayersBootTakesTheTapsMeantForTheMainScreenUntilClosed()
        {
            Isolated.Run(s =>
            {
                // Unlike Boot, this sets isNewPlayer to 0 and leaves the sign-in window open. It
                // shows that while the window is up, a tap on the settings button fails and opens
                // nothing.
                EngineLoop.persistentDataPath = s;
                PlayerPrefs.SetInt("isNewPlayer", 0);
                for (int i = 1; i <= PlayerGuide.GUID_COUNT; i++) PlayerGuide.inst.SetGuideDone(i);
                PlayerPrefs.Save();
                Host.Boot(s);
                Assert.Contains("Window/SignWinUI/mask", Host.Screen());
                Assert.False(Host.Command("click Sprite/MainUI/btnSet"));
                Assert.DoesNotContain("SettingWinUI", Host.Screen());
                Run("wait 1");
                Run("click Window/SignWinUI/win/win/btnClose");
                Run("click Sprite/MainUI/btnSet");
                Assert.Contains("Window/SettingWinUI", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void QuickBuyPlacesATankAndEachBuyRaisesThePrice()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // The seed fixes the random rolls the buys make. With seed 2 no offer window
                // opens, so the second click still reaches the buy button; seed 35 in a later test
                // brings the free upgrade offer instead.
                UnityEngine.Random.InitState(2);
                Assert.Contains("Sprite/MainUI/buyTank  GButton  \"500\"", Host.Screen());
                Run("click Sprite/MainUI/buyTank");
                string screen = Host.Screen();
                // A new save holds level-1 tanks on planes 1 and 2, so the buys fill planes 3 and
                // 4. The price goes 500, then ×1.1 to 550, then 605. Gold shows 20,000 − 500 =
                // 19,500 as 19.5k.
                Assert.Contains(Tanks + "TankSlot#3/tank  GLabel  icon=ui://HitBall/tank_icon_01", screen);
                Assert.Contains("Sprite/MainUI/buyTank  GButton  \"550\"", screen);
                Assert.Contains("Sprite/MainUI/gold_diam/coin  GLabel  \"19.5k\"", screen);
                Run("click Sprite/MainUI/buyTank");
                Assert.Contains("Sprite/MainUI/buyTank  GButton  \"605\"", Host.Screen());
                Assert.Equal(2, PlayerData.me.GetTankBuyCount(1));
                Assert.Equal(1, TankAt(4));
            }, Isolated.NewSave());
        }

        [Fact]
        public void QuickBuyWithTooLittleGoldOffersFreeGold()
        {
            Isolated.Run(s =>
            {
                // One tank, 100 gold kept as text, and unlocked level 6. The buy cannot be paid,
                // so the free-gold offer opens and plane 2 stays empty.
                Boot(s, "gold:100", "isNewPlayer=0", "unlockTankId=6", "tankPlane1=1");
                Run("click Sprite/MainUI/buyTank");
                Assert.Contains("Window/FreeGoldWinUI/win/btnPlay  GButton  \"x2.64k\"", Host.Screen());
                Assert.Null(PlayerData.me.GetTankByPlaneId(2));
                Run("click Window/FreeGoldWinUI/win/btnPlay");
                Assert.DoesNotContain("FreeGoldWinUI", Host.Screen());
                Assert.Contains("Window/CongratulationWinUI/win/amount  GTextField  \"x2.64k\"", Host.Screen());
                // 100 + 2,640 gives the lower bound of 2,740. The upper bound leaves room for
                // income earned during the clicks.
                Assert.InRange(Gold(), 2740, 2800);

                // Its OK flies the coins to the counter; none leaves the screen on the way.
                Run("wait 2");
                // The coins are the other GLoader children of fly's parent. They are checked 0.3 s
                // into their flight, and fly itself is skipped.
                GObject fly = Host.Find("Window/CongratulationWinUI/win/fly");
                Assert.True(Host.Find("Window/CongratulationWinUI/win/btnOK").Click());
                EngineLoop.Advance(0.3f);
                foreach (GObject coin in fly.parent.GetChildren())
                    if (coin is GLoader && coin != fly) Assert.InRange(coin.y, -1334f, 2668f);
            }, Isolated.NewSave());
        }

        [Fact]
        public void FreeUpgradeOfferAfterABuyUpgradesTheBoughtTank()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // Seed 35 makes the buy bring the free upgrade offer, which shows the bought
                // level-1 tank as level 2 for 12 diamonds.
                UnityEngine.Random.InitState(35);
                Run("click Sprite/MainUI/buyTank");
                string screen = Host.Screen();
                Assert.Contains("Window/TankUpFreeWinUI/win/tank2  GLoader  icon=ui://HitBall/tank_icon_02", screen);
                Assert.Contains("Window/TankUpFreeWinUI/win/btnOK  GButton  \"12\"", screen);
                // A new save has no diamonds, so the first OK fails. After adding 12, the upgrade
                // costs exactly those 12 and leaves 0.
                Assert.False(Host.Command("click Window/TankUpFreeWinUI/win/btnOK"));
                PlayerData.me.AddDiamond(12);
                Run("click Window/TankUpFreeWinUI/win/btnOK");
                Assert.Equal(2, TankAt(3));
                Assert.Equal("0", PlayerData.me.diamond.ToString());
                Assert.Contains("Window/NewTankWinUI/win/name  GTextField  \"2级坦克\"", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void FullFieldRefusesTheBuyAndAWaitingTankComesAsAGoldBox()
        {
            Isolated.Run(s =>
            {
                // All four planes are full with levels 1, 3, 2 and 1, the highest unlocked level
                // is 3, and one hidden level-2 tank is waiting for a free plane.
                Boot(s, "gold:20000", "isNewPlayer=0", "unlockTankId=3", "tankPlane1=1", "tankPlane2=3", "tankPlane3=2", "tankPlane4=1",
                    "hideTankCount=1", "tankHide0=2");
                Run("click Sprite/MainUI/buyTank");
                Assert.Contains("TopTop/TipFloatWinUI/win/tip  GLabel  \"没有空位了\"", Host.Screen());
                Assert.Equal(0, PlayerData.me.GetTankBuyCount(1));
                // The refusal leaves the buy count at 0 and spends nothing. Gold can only have
                // grown from income, hence >=.
                Assert.True(Gold() >= 20000);

                // a lower tank sells at once; the waiting tank takes the slot as a gold box
                long gold = Gold();
                // Plane 1 holds level 1, below the unlocked 3, so it sells without the confirm
                // window. The waiting level-2 tank then takes plane 1 as a GoldBoxed box, which
                // the reordered slots list as TankSlot#4.
                Run("drag " + Tanks + "TankSlot/tank Sprite/MainUI/sell");
                Assert.DoesNotContain("SellTankWinUI", Host.Screen());
                Assert.Contains(Tanks + "TankSlot#4/box  GLabel  icon=ui://HitBall/tank_box_01", Host.Screen());
                Assert.InRange(Gold() - gold, 250, 420);
                Assert.Equal(TankState.GoldBoxed, PlayerData.me.GetTankByPlaneId(1).state);
                // Opening the box shows the level-2 icon and sets the state back to Normal.
                Run("click " + Tanks + "TankSlot#4/box");
                Assert.Contains(Tanks + "TankSlot#4/tank  GLabel  icon=ui://HitBall/tank_icon_02", Host.Screen());
                Assert.Equal(TankState.Normal, PlayerData.me.GetTankByPlaneId(1).state);
            }, Isolated.NewSave());
        }

        [Fact]
        public void MergingTheHighestTanksMakesANewTankAndOpensNewTankWin()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // Merging the two level-1 tanks from planes 1 and 2 onto plane 2 gives level 2, a
                // new highest. So unlockTankId becomes 2, exp gains 1 and NewTankWin opens. After
                // the drag, the merged tank is listed as TankSlot#4.
                Run("drag " + Tanks + "TankSlot/tank " + Tanks + "TankSlot#2/tank");
                string screen = Host.Screen();
                Assert.Contains(Tanks + "TankSlot#4/tank  GLabel  icon=ui://HitBall/tank_icon_02", screen);
                Assert.Contains("Window/NewTankWinUI/win/tank  GLoader  icon=ui://HitBall/tank_icon_02", screen);
                Assert.Equal(0, TankAt(1));
                Assert.Equal(2, TankAt(2));
                Assert.Equal(2, PlayerData.me.unlockTankId);
                Assert.Equal(1, PlayerData.me.exp);
            }, Isolated.NewSave());
        }

        [Fact]
        public void MergeBelowTheHighestAddsExpAndALevelUpOpensLevelUpWin()
        {
            Isolated.Run(s =>
            {
                // Level 4 with exp 4, and level 3 already unlocked. Merging two level-1 tanks into
                // level 2 unlocks nothing, so NewTankWin stays shut, but the exp it adds reaches
                // level 5. That level-up opens LevelUpWin and shows the tip on the lab button.
                Boot(s, "isNewPlayer=0", "level=4", "exp=4", "unlockTankId=3", "tankPlane1=1", "tankPlane2=1", "tankPlane3=3");
                Assert.DoesNotContain("btnLab/tip", Host.Screen());
                Run("drag " + Tanks + "TankSlot/tank " + Tanks + "TankSlot#2/tank");
                string screen = Host.Screen();
                Assert.Equal(2, TankAt(2));
                Assert.DoesNotContain("NewTankWinUI", screen);
                Assert.Equal(5, PlayerData.me.level);
                Assert.Contains("Sprite/MainUI/level/txt  GTextField  \"5\"", screen);
                Assert.Contains("Window/LevelUpWinUI/win/list/LevelUpRow#3/diamond  GLabel  \"20\"", screen);
                Assert.Contains("Sprite/MainUI/btnsRightTop/btnLab/tip", screen);
            }, Isolated.NewSave());
        }

        [Fact]
        public void MoveToAnEmptySlotAndSwapTwoTanks()
        {
            Isolated.Run(s =>
            {
                Boot(s, "isNewPlayer=0", "unlockTankId=2", "tankPlane1=1", "tankPlane2=2");
                // Plane 3 is empty, so the drag moves the level-1 tank from plane 1 to plane 3.
                Run("drag " + Tanks + "TankSlot/tank " + Tanks + "TankSlot#3/tank");
                Assert.Equal(0, TankAt(1));
                Assert.Equal(1, TankAt(3));
                // slot 1 came to the front: the order is now slots 2, 3, 4, 1
                Assert.Contains(Tanks + "TankSlot#2/tank  GLabel  icon=ui://HitBall/tank_icon_01  [state=0]  at 225,685", Host.Screen());
                // In the order 2, 3, 4, 1, "TankSlot" is plane 2 (level 2) and "#2" is plane 3
                // (level 1). Tanks of different levels swap, so plane 2 ends with level 1 and
                // plane 3 with level 2.
                Run("drag " + Tanks + "TankSlot/tank " + Tanks + "TankSlot#2/tank");
                Assert.Equal(1, TankAt(2));
                Assert.Equal(2, TankAt(3));
                Assert.Contains(Tanks + "TankSlot#2/tank  GLabel  icon=ui://HitBall/tank_icon_01  [state=0]  at 405,520", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void SellingTheHighestTankAsksFirstAndSellsOnlyWhenConfirmed()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // In a new save, level 1 is also the highest level, so selling it first asks for
                // confirmation.
                Run("drag " + Tanks + "TankSlot/tank Sprite/MainUI/sell");
                Assert.Contains("Window/SellTankWinUI/win/level  GTextField  \"Lv.1\"", Host.Screen());
                Assert.Equal(1, TankAt(1));
                Run("click Window/SellTankWinUI/win/btnCancel");
                Assert.DoesNotContain("SellTankWinUI", Host.Screen());
                Assert.Equal(1, TankAt(1));
                // After the cancel, gold stays at the starting 20,000 plus a little income.
                Assert.InRange(Gold(), 20000, 20100);

                // The cancelled drag reordered the slots, so plane 1's tank is now addressed as
                // TankSlot#4, as the TankAt(1) check after the sale confirms. The sale adds 250 to
                // 290.
                Run("drag " + Tanks + "TankSlot#4/tank Sprite/MainUI/sell");
                long gold = Gold();
                Run("click Window/SellTankWinUI/win/btnOK");
                Assert.Equal(0, TankAt(1));
                Assert.InRange(Gold() - gold, 250, 290);
            }, Isolated.NewSave());
        }

        [Fact]
        public void GiftBoxesDropOnAnEmptySlotAndOpenByTapOrCountdown()
        {
            Isolated.Run(s =>
            {
                // The seed is set before Boot here, so every random roll from boot on is fixed.
                // The first box drops on plane 3, the first empty one.
                UnityEngine.Random.InitState(2);
                Boot(s);
                Run("wait 30");
                Assert.Contains(Tanks + "TankSlot#3/box  GLabel  icon=ui://HitBall/tank_box_02", Host.Screen());
                Assert.Equal(TankState.Boxed, PlayerData.me.GetTankByPlaneId(3).state);
                Run("click " + Tanks + "TankSlot#3/box");
                Assert.Contains(Tanks + "TankSlot#3/tank  GLabel  icon=ui://HitBall/tank_icon_01", Host.Screen());
                Assert.Equal(TankState.Normal, PlayerData.me.GetTankByPlaneId(3).state);

                // the next box drops within 30 s and opens itself 15 s later
                Run("wait 30");
                Assert.Equal(TankState.Boxed, PlayerData.me.GetTankByPlaneId(4).state);
                // The second box dropped at some point within the previous 30 s. Its 15 s
                // countdown therefore ends within these 16 s.
                Run("wait 16");
                Assert.Equal(TankState.Normal, PlayerData.me.GetTankByPlaneId(4).state);
                Assert.Contains(Tanks + "TankSlot#4/tank  GLabel  icon=ui://HitBall/tank_icon_01", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void IncomeShowsOnTheSlotsAndTheSpeedBuffDoublesIt()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                Run("wait 5");
                string screen = Host.Screen();
                // The rate is two level-1 tanks at 4 gold/s each, 8 in all. The speed buff doubles
                // it to 16.
                Assert.Contains(Tanks + "TankSlot/num  GTextField  \"+20\"", screen);
                Assert.Contains("Sprite/MainUI/shouru  GLabel  \"8/秒\"", screen);
                Assert.DoesNotContain("btnSpeed/progress", screen);
                Run("click Sprite/MainUI/btnSpeed");
                Assert.Contains("Window/SpeedWinUI/win/times  GTextField  \"x2\"", Host.Screen());
                // Playing the speed video turns on ItemBuffZengYi, and the screen then shows its
                // progress bar and a speed effect on each slot.
                Run("click Window/SpeedWinUI/win/btnPlay");
                screen = Host.Screen();
                Assert.True(ItemBuffZengYi.inst.actived);
                Assert.DoesNotContain("SpeedWinUI", screen);
                Assert.Contains("Sprite/MainUI/btnSpeed/progress  GProgressBar", screen);
                Assert.Contains(Tanks + "TankSlot/effectSpeed", screen);
                Assert.Contains("Sprite/MainUI/shouru  GLabel  \"16/秒\"", screen);
            }, Isolated.NewSave());
        }

        [Fact]
        public void AirDropDroneFliesFromLevelFiveAndOpensAirDropWin()
        {
            Isolated.Run(s =>
            {
                // Level 5 with two tanks. The drone is absent at boot and appears within 63 s.
                // Clicking it removes it and opens AirDropWin, whose play button leads to the
                // congratulation window.
                Boot(s, "isNewPlayer=0", "level=5", "tankPlane1=1", "tankPlane2=1");
                Assert.DoesNotContain("Sprite/MainUI/uav", Host.Screen());
                Run("wait 63");
                Assert.Contains("Sprite/MainUI/uav/btn  GButton", Host.Screen());
                Run("click Sprite/MainUI/uav/btn");
                Assert.Contains("Window/AirDropWinUI/win/btnPlay", Host.Screen());
                Assert.DoesNotContain("Sprite/MainUI/uav", Host.Screen());
                Run("click Window/AirDropWinUI/win/btnPlay");
                Assert.DoesNotContain("AirDropWinUI", Host.Screen());
                Assert.Contains("Window/CongratulationWinUI", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void OfflineGoldOpensTheWindowPastTenMinutesAndIsAddedStraightUnder()
        {
            Isolated.Run(s =>
            {
                // 3,590 s × 8 × 0.5 = 14,360, shown as 14.36k. Three times that is 43,080, shown
                // as 43.08k. Taking the plain amount gives 20,000 + 14,360 = 34,360, plus income.
                Boot(s, "onlineTime:" + DateTime.Now.AddHours(-1));
                string screen = Host.Screen();
                // 2 tanks of 4 gold/s for an hour less 10 s at x0.5: 14.36k; x3 with the video
                Assert.Contains("Window/OfflineRewardWinUI/win/btnGet  GButton  \"x14.3", screen);
                Assert.Contains("Window/OfflineRewardWinUI/win/btnPlay  GButton  \"x43.", screen);
                Run("click Window/OfflineRewardWinUI/win/btnGet");
                Assert.DoesNotContain("OfflineRewardWinUI", Host.Screen());
                Assert.InRange(Gold(), 34360, 34500);
            }, Isolated.NewSave());
            Isolated.Run(s =>
            {
                Boot(s);
                // Losing and regaining focus makes the game measure offline time from onlineTime,
                // which is moved 5 minutes back in between. This is under the ten-minute mark, so
                // no window opens and the gold is added directly.
                Run("focus off");
                PlayerPrefs.SetString("onlineTime", DateTime.Now.AddMinutes(-5).ToString());
                // Gold is read after setting onlineTime, so only the return's payout counts: 290 ×
                // 8 × 0.5 = 1,160, plus about 8 gold of income.
                long gold = Gold();
                Run("focus on");
                Assert.DoesNotContain("OfflineRewardWinUI", Host.Screen());
                // 290 s at 8 gold/s and x0.5, with a second of income
                Assert.InRange(Gold() - gold, 1160, 1210);
            }, Isolated.NewSave());
        }

        [Fact]
        public void ShowcaseBtnSeeOpensTanksWin()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // The showcase graph is present on the main screen, and its btnSee opens TanksWin
                // on a tank's page.
                Assert.Contains("Sprite/MainUI/show/show  GGraph", Host.Screen());
                Run("click Sprite/MainUI/show/btnSee");
                Assert.Contains("Window/TanksWinUI/win/tank/name", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void MergeHintHandShowsAfterEightIdleSeconds()
        {
            Isolated.Run(s =>
            {
                Boot(s);
                // Nothing shows after 4 idle seconds, and the hand appears once 3 more have
                // passed. The merge that follows removes it again.
                Run("wait 4");
                Assert.DoesNotContain("Sprite/MainUI/place/hand", Host.Screen());
                Run("wait 3");
                Assert.Contains("Sprite/MainUI/place/hand", Host.Screen());
                Run("drag " + Tanks + "TankSlot/tank " + Tanks + "TankSlot#2/tank");
                Assert.DoesNotContain("Sprite/MainUI/place/hand", Host.Screen());
            }, Isolated.NewSave());
        }
    }
}
