/*
 * Start-up gate for the cash red-packet feature. Once the device date and time have been detected,
 * it reads the red-packet switch (forced to "1" in test mode) and enables PlayerCashPoint when the
 * value parses to a positive integer. It then contacts the server once. Static flags limit the
 * switch read and the send to once per process, even if several instances are built. The
 * withdrawal config request retries every five seconds until it succeeds, after which the amount
 * is sent.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class MainUI__Hongbao : BaseComponent
    {
        static bool gotSwitch;//已经拿到 最终开关
        static bool haveSendToServer;
        static bool haveGotConfig;

        public MainUI__Hongbao(GObject obj) : base(obj)
        {
            if(GameCtrl.hasDetectDateTime)
            {
                checkEnable();
            }
            else
            {
                // Waits for the detection event instead of reading the switch too early.
                AddEventListener("HAVE_DETECT_DATETIME", checkEnable);
            }
        }
        void checkEnable(object o = null)
        {
            // Called before detection finishes, it retries every second.
            if(!GameCtrl.hasDetectDateTime)
            {
                doOnce(1, checkEnable);
                return;
            }
            // Instances built after the switch was read skip the read and go straight to the send,
            // which is itself guarded.
            if(gotSwitch)
            {
                SendToServer();
                return;
            }
          
            string cashSwitch = getCashSwitch();
            if (!gotSwitch)
                return;


            int switchValue = 0;
            // "1" enables cash points, while "0", null or non-numeric text leave them disabled.
            if (int.TryParse(cashSwitch, out switchValue) && switchValue > 0)//需要显示现金
            {
                PlayerCashPoint.isEnabled = true;
                // The order matters: isEnabled is set first so the main UI, the tip and the
                // initial-cash check all see the feature as on.
                MainUI.inst.ResetCashPointEnable();
                MainUI_TipLevel.inst.ShowTip();
                PlayerCashPoint.CheckForInit();
            }
            SendToServer();
        }
        void SendToServer()
        {
            if (haveSendToServer)
                return;
            // The flag is set before the enabled check, so a disabled feature is never reported
            // later in the same process.
            haveSendToServer = true;

            if (!PlayerCashPoint.isEnabled)
                return;
            HongbaoData.SendGetCashSwitchEventRequest();
            SendGetTixianConfigToServer();
        }
        void SendGetTixianConfigToServer()
        {
            if (haveGotConfig)
                return;

            HongbaoData.SendTixianConfigRequest((isOK) =>
            {
                // A failure leaves haveGotConfig false and retries in five seconds; a success
                // sends the amount once.
                haveGotConfig = isOK;
                if (haveGotConfig)
                    HongbaoData.SendAmountToServer();
                else
                    doOnce(5, SendGetTixianConfigToServer);
            });
        }


        /// <summary>
        /// 获取 是否打开 开现金红包 总开关
        /// </summary>
        /// <returns></returns>
        string getCashSwitch()
        {

            // Test mode skips the platform call and always enables the feature.
            if (GameCtrl.isTestEnabled)
            {
                gotSwitch = true;
                return "1";
            }

            string cashSwitch = PlatformUtils.GetRedPacketSwitch();
            UnityEngine.Debug.Log("GetRedPacketSwitch return " + cashSwitch);

            

            gotSwitch = true;
            return cashSwitch;
        }

    }
}
