/*
 * Drives the main-screen entry button for the lucky draw and opens SuperLuckyWin on click. Every
 * second the button is rechecked, and it shows only while SuperLuckyData.isOpened holds and the
 * server date lies within the StartDay–EndDay window. It also polls each second until the server
 * time is known and the platform returns a cash value. Once polling reaches the platform, amounts
 * are sent to the server a single time, and the cash-point feature is enabled when the value is a
 * positive integer.
 */
using System;
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class MainUI__BtnLJSSJ : BaseComponent
    {
        DateTime StartDay = new DateTime(2019, 12, 8);
        DateTime EndDay = new DateTime(2020, 1, 8);
        public MainUI__BtnLJSSJ(GObject obj) : base(obj)
        {
            SetVisible(SuperLuckyData.isOpened);
            comp.onClick.Set(onClickMe);

            // Instantiates the effect prefab and swaps it into the effect graph, disposing the
            // graph's previous display object first.
            GameCtrl.inst.GetEffectPrefab("LJSSJ", prefab =>
            {
                GameObject prefabMain = UnityEngine.Object.Instantiate(prefab);
                prefabMain.transform.localPosition = new Vector3(0, 10, 100);
                prefabMain.transform.localScale = Vector3.one * 100;
                prefabMain.transform.localRotation = Quaternion.identity;
                GGraph holder = GetChild("effect").asGraph;
                holder.displayObject.Dispose();
                holder.SetNativeObject(new GoWrapper(prefabMain));
            });
            checkEnable();
            doLoopBegin(1f, checkExpired);
        }

        void checkExpired()
        {
            bool hideMe = true;
            DateTime today;
            // When today's date cannot be obtained, hideMe stays true and the button hides.
            if (GameCtrl.TryGetTimeToday(out today))
            {
                hideMe = today < StartDay || today > EndDay;
            }
            SetVisible(SuperLuckyData.isOpened && !hideMe);
            // At or past the last level, the level tip is hidden on each tick.
            if (PlayerData.me.level >= DataConfig.LEVEL_COUNT)
            {
                MainUI_TipLevel.inst.HideTip();
            }
        }

        private void onClickMe()
        {
            new SuperLuckyWin();
        }

        private void checkEnable()
        {
            // Nothing is tried until the date time has been detected; an empty strCash then
            // schedules another try one second later.
            if (GameCtrl.hasDetectDateTime)
            {
                SendToServer();
                if (string.IsNullOrEmpty(strCash))
                {
                    strCash = PlatformUtils.GetCash();
                    Debug.Log("GetCash return " + strCash);
                    int cash;
                    // Any non-empty reply ends the polling, but only a positive integer turns the
                    // cash point on: "5" enables it, while "0" or "abc" does not.
                    if (int.TryParse(strCash, out cash) && cash > 0)
                    {
                        PlayerCashPoint.isEnabled = true;
                        MainUI.inst.ResetCashPointEnable();
                        MainUI_TipLevel.inst.ShowTip();
                        PlayerCashPoint.CheckForInit();
                    }
                }
            }
            if (string.IsNullOrEmpty(strCash))
            {
                doOnce(1f, checkEnable);
            }
        }

        static string strLottery = "";
        /// <summary>
        /// Static, so once any instance has a reply, later instances skip the platform call.
        /// </summary>
        static string strCash = "";

        /// <summary>
        /// Static guard: SendAmountToServer runs at most once across all instances.
        /// </summary>
        private static bool haveSendToServer = false;
        private void SendToServer()
        {
            if (haveSendToServer)
            {
                return;
            }
            //------------------------- 更新红包数据到平台接口 --------------------------
            HongbaoData.SendAmountToServer();
            haveSendToServer = true;
        }
    }
}
