/*
 * Boots the game in isolated runs and checks start-up: a fresh save's main screen and gold, gold
 * kept across a quit and reboot on one save folder, a boot on another channel, and the signature
 * check's callbacks on and off Android. Environment variables set for a case are cleared in
 * finally blocks so they do not leak into other tests.
 */
using UnityEngine;
using Xunit;

namespace HitBall.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsNewPlayerMainScreenAndKeepsTheGold()
        {
            // One save folder serves both runs, so the second boot reads what the first run wrote
            // on quit.
            string save = Isolated.NewSave();
            Isolated.Run(s =>
            {
                Host.Boot(s);
                string screen = Host.Screen();
                Assert.Contains("Sprite/MainUI/gold_diam/coin  GLabel  \"20k\"", screen);
                Assert.Contains("Sprite/MainUI/level/txt  GTextField  \"1\"", screen);
                Assert.Contains("Sprite/MainUI/place/tanks/TankSlot/tank  GLabel  icon=ui://HitBall/tank_icon_01", screen);
                Assert.Contains("Sprite/MainUI/place/tanks/TankSlot#2/tank  GLabel  icon=ui://HitBall/tank_icon_01", screen);
                // A new player has only two filled tank slots; the third must show no tank icon.
                Assert.DoesNotContain("TankSlot#3/tank  GLabel  icon", screen);
                Assert.Contains("Sprite/MainUI/btnStartGame/btnStart  GButton", screen);
                Assert.Contains("Guide/GuideUI_Main_StartGame", screen);
                // Ten seconds of game time with no input raise the gold from 20k to 20.08k, 80
                // more.
                Assert.True(Host.Command("wait 10"));
                Assert.Contains("Sprite/MainUI/gold_diam/coin  GLabel  \"20.08k\"", Host.Screen());
                Assert.True(Host.Command("quit"));
            }, save);
            // The reboot on the same save shows those 80 gold were kept, as 20,080.
            Isolated.Run(s =>
            {
                Host.Boot(s);
                Assert.Equal("20,080", PlayerData.me.gold.ToStringN());
            }, save);
        }

        [Fact]
        public void OverseasChannelStartsWithoutTheSignatureCheck()
        {
            Isolated.Run(s =>
            {
                // On the google channel the boot reaches the main screen with its start button.
                System.Environment.SetEnvironmentVariable("WB_CHANNEL", "google");
                try
                {
                    Host.Boot(s);
                    Assert.Contains("Sprite/MainUI/btnStartGame/btnStart  GButton  \"Level 1\"", Host.Screen());
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("WB_CHANNEL", null);
                }
            }, Isolated.NewSave());
        }

        [Fact]
        public void SignatureCheckSucceedsOffAndroidAndHoldsOnAndroid()
        {
            Isolated.Run(() =>
            {
                string result = "";
                // Both callbacks append to one string, so an exact "ok" means success ran once and
                // failure never ran.
                Wb.CoreManager.Instance.CheckSignature(() => result += "ok", () => result += "fail");
                EngineLoop.Step(0.1f);
                Assert.Equal("ok", result);

                System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
                try
                {
                    result = "";
                    Wb.CoreManager.Instance.CheckSignature(() => result += "ok", () => result += "fail");
                    EngineLoop.Advance(1f);
                    // On Android a full second of engine time still gives no success; either no
                    // call or the failure call passes.
                    Assert.NotEqual("ok", result);
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
                }
            });
        }
    }
}
