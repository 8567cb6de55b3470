/*
 * Plays the shop end to end. Each test boots the game on a fresh or shared save and sends Host
 * commands such as click, wait and quit. It then checks the screen text from Host.Screen, given as
 * lines of path, widget type and quoted text, along with the player's gold, diamonds, tanks and
 * buffs. Prepare seeds PlayerPrefs before Host.Boot, which reads them. Tests that span restarts
 * pass one save to several Isolated.Run calls and edit PlayerPrefs between them, pushing a
 * cooldown or a boost's end time into the past.
 */
using System;
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Path prefixes for matching screen lines; Toast already holds the separator spaces and
        /// widget type, so only the quoted text is appended.
        /// </summary>
        const string Shop = "Window/ShopWinUI/win/";
        const string Toast = "TopTop/TipFloatWinUI/win/tip  GLabel  ";

        // A level-6 player with tanks 6 and 5 waiting off the field (so no income moves the gold) and the
        // guides done and today signed, as the game saves them.
        static void Prepare(string save, string gold, string diamond, int planeCount = 9)
        {
            // Set first so the PlayerPrefs writes below go into this run's save, which the later
            // runs of the restart tests read back.
            EngineLoop.persistentDataPath = save;
            PlayerPrefs.SetInt("isNewPlayer", 0);
            PlayerPrefs.SetInt("level", 6);
            PlayerPrefs.SetInt("unlockTankId", 6);
            PlayerPrefs.SetInt("planeCount", planeCount);
            PlayerPrefs.SetInt("hideTankCount", 2);
            PlayerPrefs.SetInt("tankHide0", 6);
            PlayerPrefs.SetInt("tankHide1", 5);
            PlayerPrefs.SetString("gold", gold);
            PlayerPrefs.SetString("diamond", diamond);
            PlayerPrefs.SetString("signedLastDay", DateTime.Today.ToShortDateString());
            // Every guide from 1 to GUID_COUNT inclusive is marked done so that no guide catches
            // the clicks.
            for (int i = 1; i <= PlayerGuide.GUID_COUNT; i++) PlayerGuide.inst.SetGuideDone(i);
            // Flushing here lets the following Host.Boot read these values.
            PlayerPrefs.Save();
        }

        static void OpenShop(string save)
        {
            Host.Boot(save);
            // Click returns false when its target can't be clicked, so each Assert.True also
            // checks that the button was there and enabled.
            Assert.True(Host.Command("click Sprite/MainUI/btnShop"));
        }

        // The reward window takes the taps until its OK (shown after 2 s) is tapped and the reward has flown.
        static void TakeReward()
        {
            Assert.True(Host.Command("wait 1"));
            Assert.True(Host.Command("click Window/CongratulationWinUI/win/btnOK"));
            Assert.True(Host.Command("wait 1"));
        }

        [Fact]
        public void TanksSellForGoldAndDiamondsAtTheirPriceAndOneFreeForAVideoWhileSlotsLast()
        {
            Isolated.Run(s =>
            {
                // Only three planes, so after the gold buy, the diamond buy and the free tank,
                // every slot is full.
                Prepare(s, "1000000", "1000", 3);
                OpenShop(s);
                // The shop first opens on option 2; choosing the tanks tab switches to option 0
                // and stores it under ShopWin_opt.
                Assert.Contains(Shop.TrimEnd('/') + "  GComponent  [opt=2]", Host.Screen());
                Assert.True(Host.Command("click " + Shop + "btnTanks"));
                Assert.Contains("[opt=0]", Host.Screen());
                Assert.Equal(0, GameData.GetInt("ShopWin_opt", -1));

                Assert.Contains(Shop + "tanks/list/ShopTankRow/btnGold  GButton  \"500\"", Host.Screen());
                // A fixed seed makes whatever the purchase draws at random the same on every run.
                UnityEngine.Random.InitState(2);
                Assert.True(Host.Command("click " + Shop + "tanks/list/ShopTankRow/btnGold"));
                Assert.Contains(Toast + "\"购买成功\"", Host.Screen());
                Assert.Equal("999,500", PlayerData.me.gold.ToStringN());
                // Each gold buy raises the next price by a tenth: 500 becomes 550, and the gold
                // drops from 1,000,000 to 999,500.
                Assert.Contains(Shop + "tanks/list/ShopTankRow/btnGold  GButton  \"550\"", Host.Screen());

                // Row 5's diamond price is 30 (1000 down to 970), and its tank lands on plane 2.
                Assert.True(Host.Command("click " + Shop + "tanks/list/ShopTankRow#5/btnDiamond"));
                Assert.Equal("970", PlayerData.me.diamond.ToStringN());
                Assert.Equal(5, PlayerData.me.GetTankByPlaneId(2).tankId);

                // The video reward puts tank 5 on plane 3 in its boxed state, locks the free-tank
                // offer and removes that button.
                Assert.True(Host.Command("click " + Shop + "tanks/list/ShopTankRow#5/btnPlay"));
                Assert.Equal(5, PlayerData.me.GetTankByPlaneId(3).tankId);
                Assert.Equal(TankState.GoldBoxed, PlayerData.me.GetTankByPlaneId(3).state);
                Assert.True(PlayerFreeTank.inst.isLocked());
                Assert.DoesNotContain("ShopTankRow#5/btnPlay", Host.Screen());

                Assert.True(Host.Command("wait 3"));
                // With planes 1 to 3 taken, the gold buy only shows a toast and the tank count
                // stays at 3.
                Assert.True(Host.Command("click " + Shop + "tanks/list/ShopTankRow/btnGold"));
                Assert.Contains(Toast + "\"没有空位了\"", Host.Screen());
                Assert.Equal(3, PlayerData.me.tanks.Count);
            }, Isolated.NewSave());
        }

        [Fact]
        public void TooLittleGoldOffersFreeGoldAndTooFewDiamondsDisableTheBuy()
        {
            Isolated.Run(s =>
            {
                // 100 gold and 10 diamonds, below the 500 gold and 30 diamond tank prices seen in
                // the first test.
                Prepare(s, "100", "10");
                OpenShop(s);
                Assert.True(Host.Command("click " + Shop + "btnTanks"));
                // Click returns false here because the diamond button is disabled.
                Assert.False(Host.Command("click " + Shop + "tanks/list/ShopTankRow#5/btnDiamond"));

                // Short of gold, the buy opens the free-gold window instead, offering 2,640
                // (x2.64k).
                Assert.True(Host.Command("click " + Shop + "tanks/list/ShopTankRow/btnGold"));
                Assert.Contains("Window/FreeGoldWinUI/win/btnPlay  GButton  \"x2.64k\"", Host.Screen());
                Assert.True(Host.Command("click Window/FreeGoldWinUI/win/win/btnClose"));
                Assert.DoesNotContain("FreeGoldWinUI", Host.Screen());
                // Closing that window buys nothing, so no tank is added.
                Assert.Empty(PlayerData.me.tanks);

                Assert.True(Host.Command("click " + Shop + "btnItems"));
                // The first item's diamond price, 20 as the time-gold tests show, is above 10, so
                // that button is disabled too.
                Assert.False(Host.Command("click " + Shop + "items/list/ShopItemRow/btnDiamond"));
                // Row 4 costs more than 100 gold, so it also sends the player to the free-gold
                // window and the price level stays at 0.
                Assert.True(Host.Command("click " + Shop + "items/list/ShopItemRow#4/btnGold"));
                Assert.Equal(0, PlayerData.me.tankBuffPriceLevel);
                Assert.True(Host.Command("click Window/FreeGoldWinUI/win/btnPlay"));
                Assert.Contains("Window/CongratulationWinUI/win/amount  GTextField  \"x2.64k\"", Host.Screen());
                // The video adds 2,640 to the 100, giving 2,740, while the diamonds don't change.
                Assert.Equal("2,740", PlayerData.me.gold.ToStringN());
                Assert.Equal("10", PlayerData.me.diamond.ToStringN());
            }, Isolated.NewSave());
        }

        [Fact]
        public void FreeGoldAndDiamondsForVideosUntilTheirCooldownThenAgainAfterIt()
        {
            // One save is shared by both runs, so the cooldown written in the first run is read in
            // the second.
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                Prepare(s, "0", "0");
                OpenShop(s);
                Assert.True(Host.Command("click " + Shop + "btnTanks"));
                // Four free-gold videos of 2,640 each, after which the tanks tab drops its free
                // offer.
                for (int i = 0; i < 4; i++)
                {
                    Assert.Contains(Shop + "tanks/free/amount  GTextField  \"x2.64k\"", Host.Screen());
                    Assert.True(Host.Command("click " + Shop + "tanks/free/btnPlay"));
                    Assert.Contains("Window/CongratulationWinUI/win/amount  GTextField  \"x2.64k\"", Host.Screen());
                    TakeReward();
                }
                Assert.DoesNotContain(Shop + "tanks/free", Host.Screen());
                Assert.True(Host.Command("click " + Shop + "btnItems"));
                // Five free item videos paying 5 diamonds each take diamonds from 0 to 25, while
                // gold stays at 4 × 2,640 = 10,560.
                for (int i = 0; i < 5; i++)
                {
                    Assert.True(Host.Command("click " + Shop + "items/free/btnPlay"));
                    TakeReward();
                }
                Assert.Equal("10,560", PlayerData.me.gold.ToStringN());
                Assert.Equal("25", PlayerData.me.diamond.ToStringN());
                Assert.DoesNotContain(Shop + "items/free", Host.Screen());
                Assert.True(Host.Command("quit"));
            }, save);
            Isolated.Run(s =>
            {
                EngineLoop.persistentDataPath = s;
                // The first run stored a reset time; moving it one second into the past makes the
                // gold offer due again.
                Assert.NotEqual("", PlayerPrefs.GetString("freeGold_resetTime"));
                PlayerPrefs.SetString("freeGold_resetTime", DateTime.Now.AddSeconds(-1).ToString());
                PlayerPrefs.Save();
                OpenShop(s);
                Assert.True(Host.Command("click " + Shop + "btnTanks"));
                Assert.Contains(Shop + "tanks/free/amount  GTextField  \"x2.64k\"", Host.Screen());
                Assert.True(Host.Command("click " + Shop + "btnItems"));
                // That key doesn't bring back the items tab's free offer, so it stays hidden.
                Assert.DoesNotContain(Shop + "items/free", Host.Screen());
            }, save);
        }

        [Fact]
        public void ItemsGiveTimeGoldAndRaiseTheIncomeAndPriceLevels()
        {
            Isolated.Run(s =>
            {
                Prepare(s, "1000000", "1000");
                OpenShop(s);
                Assert.True(Host.Command("click " + Shop + "btnItems"));
                // 2 hours of tanks 6 and 5 (163 + 78 gold a second)
                Assert.Contains("[img]ui://HitBall/coin[/img] 1.74m", Host.Screen());
                // The diamond buy grants that time gold, 241 a second for 7,200 seconds =
                // 1,735,200, so 1,000,000 becomes 2,735,200 and diamonds fall from 1000 to 980.
                Assert.True(Host.Command("click " + Shop + "items/list/ShopItemRow/btnDiamond"));
                Assert.Contains("Window/CongratulationWinUI/win/amount  GTextField  \"x1.74m\"", Host.Screen());
                Assert.Equal("2,735,200", PlayerData.me.gold.ToStringN());
                Assert.Equal("980", PlayerData.me.diamond.ToStringN());
                TakeReward();

                // Row 4 raises the price level to 1, and its name text is then checked with that
                // level in place.
                Assert.True(Host.Command("click " + Shop + "items/list/ShopItemRow#4/btnGold"));
                Assert.Equal(1, PlayerData.me.tankBuffPriceLevel);
                Assert.Contains(Shop + "items/list/ShopItemRow#4/name  GRichTextField  \"坦克降价10%\"", Host.Screen());

                // Row 5 raises the income level to 1, shown on the main screen as 110%; rows 4 and
                // 5 together cost 30,000 gold (2,735,200 down to 2,705,200).
                Assert.True(Host.Command("click " + Shop + "items/list/ShopItemRow#5/btnGold"));
                Assert.Equal(1, PlayerData.me.tankBuffShouYiLevel);
                Assert.Contains("Sprite/MainUI/shouyilv  GLabel  \"收益率110%\"", Host.Screen());
                Assert.Equal("2,705,200", PlayerData.me.gold.ToStringN());
                Assert.True(Host.Command("click " + Shop + "btnTanks"));
                // With price level 1 the first tank reads 474 instead of the 500 shown at level 0.
                Assert.Contains(Shop + "tanks/list/ShopTankRow/btnGold  GButton  \"474\"", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void ShopTimeItemWinSellsTimeGoldFromTheMainScreen()
        {
            Isolated.Run(s =>
            {
                Prepare(s, "0", "100");
                Host.Boot(s);
                // The time-item window is reached from the main screen through these two buttons
                // rather than through the shop.
                Assert.True(Host.Command("click Sprite/MainUI/left/btnSlider"));
                Assert.True(Host.Command("click Sprite/MainUI/left/btnTime"));
                Assert.True(Host.Command("click Window/ShopTimeItemWinUI/win/list/ShopItemRow/btnDiamond"));
                string screen = Host.Screen();
                Assert.Contains("Window/CongratulationWinUI/win/amount  GTextField  \"x1.74m\"", screen);
                Assert.Contains(Toast + "\"购买成功\"", screen);
                // The same 1,735,200 time gold as the shop's first item, starting from 0 gold, for
                // 20 diamonds (100 down to 80).
                Assert.Equal("1,735,200", PlayerData.me.gold.ToStringN());
                Assert.Equal("80", PlayerData.me.diamond.ToStringN());
                TakeReward();
                // The window's inner close button removes it from the screen.
                Assert.True(Host.Command("click Window/ShopTimeItemWinUI/win/win/btnClose"));
                Assert.DoesNotContain("ShopTimeItemWinUI", Host.Screen());
            }, Isolated.NewSave());
        }

        [Fact]
        public void TimedBoostsStayOnForTheirTimeAlsoAcrossARestartThenGoOff()
        {
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                Prepare(s, "0", "100");
                OpenShop(s);
                Assert.True(Host.Command("click " + Shop + "btnItems"));
                // Rows 6 and 7 together cost 15 diamonds (100 down to 85) and set income to 600%
                // and production to 200%.
                Assert.True(Host.Command("click " + Shop + "items/list/ShopItemRow#6/btnDiamond"));
                Assert.True(Host.Command("click " + Shop + "items/list/ShopItemRow#7/btnDiamond"));
                Assert.Equal("85", PlayerData.me.diamond.ToStringN());
                Assert.Contains("Sprite/MainUI/shouyilv  GLabel  \"收益率600%\"", Host.Screen());
                Assert.Contains("Sprite/MainUI/shengchanlv  GLabel  \"生产率200%\"", Host.Screen());
                Assert.True(Host.Command("quit"));
            }, save);
            // A second run on the same save with no edits: both boosts are still on after the
            // restart.
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Assert.Contains("Sprite/MainUI/shouyilv  GLabel  \"收益率600%\"", Host.Screen());
                Assert.Contains("Sprite/MainUI/shengchanlv  GLabel  \"生产率200%\"", Host.Screen());
                Assert.True(Host.Command("quit"));
            }, save);
            Isolated.Run(s =>
            {
                // The income boost's time ran out while the game was off; the speed boost's runs out while on.
                EngineLoop.persistentDataPath = s;
                // An end time one second in the past, written before boot, turns the income boost
                // off at load, back to 100%.
                PlayerPrefs.SetString("buffShouYi_endTime", DateTime.Now.AddSeconds(-1).ToString());
                PlayerPrefs.Save();
                Host.Boot(s);
                Assert.Contains("Sprite/MainUI/shouyilv  GLabel  \"收益率100%\"", Host.Screen());
                Assert.True(ItemBuffZengYi.inst.actived);
                // Moving the live end time into the past lets the next second of play switch the
                // boost off, which also writes 0 to its saved flag.
                ItemBuffZengYi.inst.endTime = DateTime.Now.AddSeconds(-1);
                Assert.True(Host.Command("wait 1"));
                Assert.False(ItemBuffZengYi.inst.actived);
                Assert.Equal(1f, PlayerData.me.GetRateIncome());
                Assert.Equal(0, PlayerPrefs.GetInt("buffZengYi_actived", -1));
            }, save);
        }

        [Fact]
        public void PaidPackGivesItsGemsGoldRobotAndAdRemoval()
        {
            Isolated.Run(s =>
            {
                // The variable is set before boot so payment is ready, and it is cleared in
                // finally so later tests don't inherit it.
                Environment.SetEnvironmentVariable("WB_PAY_READY", "true");
                try
                {
                    Prepare(s, "0", "0");
                    OpenShop(s);
                    // Set after boot so that the payment manager answers the next payment as paid.
                    Wb.PayManager.Instance.answerPaid = true;
                    Assert.True(PlayerLab.Robot.isLocked);
                    // The first row is the novice pack: 100 diamonds, 100,000 gold and the robot
                    // unlocked.
                    Assert.True(Host.Command("click " + Shop + "shop/list/ShopPayRow"));
                    Assert.Contains(Toast + "\"支付成功\"", Host.Screen());
                    Assert.Equal("100", PlayerData.me.diamond.ToStringN());
                    Assert.Equal("100,000", PlayerData.me.gold.ToStringN());
                    Assert.False(PlayerLab.Robot.isLocked);
                    // the novice pack is gone: pack 3 (ad removal) is now the second row
                    Assert.Contains(Shop + "shop/list/ShopPayRow#2/diam  GTextField  \"x600\"", Host.Screen());
                    Assert.False(GameCtrl.isRemoveAD);
                    // Pack 3 turns on ad removal and adds its 600 diamonds to the 100 already
                    // held.
                    Assert.True(Host.Command("click " + Shop + "shop/list/ShopPayRow#2"));
                    Assert.True(GameCtrl.isRemoveAD);
                    Assert.Equal("700", PlayerData.me.diamond.ToStringN());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("WB_PAY_READY", null);
                }
            }, Isolated.NewSave());
        }

        [Fact]
        public void UnpaidOrUnreadyPaymentShowsItsToastAndGivesNothing()
        {
            Isolated.Run(s =>
            {
                Prepare(s, "0", "0");
                OpenShop(s);
                // Without the environment variable payment isn't ready, so the row only shows a
                // toast.
                Assert.True(Host.Command("click " + Shop + "shop/list/ShopPayRow"));
                Assert.Contains(Toast + "\"支付暂不可用\"", Host.Screen());
                Environment.SetEnvironmentVariable("WB_PAY_READY", "true");
                try
                {
                    // Payment is now ready but answerPaid isn't set in this test, so the attempt
                    // ends with the failure toast.
                    Assert.True(Host.Command("wait 3"));
                    Assert.True(Host.Command("click " + Shop + "shop/list/ShopPayRow"));
                    Assert.Contains(Toast + "\"支付失败\"", Host.Screen());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("WB_PAY_READY", null);
                }
                // Neither attempt granted anything: gold and diamonds are still 0, the robot is
                // locked, the novice pack isn't marked done and it is still first in the list at
                // x100.
                Assert.Equal("0", PlayerData.me.diamond.ToStringN());
                Assert.Equal("0", PlayerData.me.gold.ToStringN());
                Assert.True(PlayerLab.Robot.isLocked);
                Assert.False(GameData.GetBool("NOVICE_PACK_DONE", false));
                Assert.Contains(Shop + "shop/list/ShopPayRow/diam  GTextField  \"x100\"", Host.Screen());
            }, Isolated.NewSave());
        }
    }
}
