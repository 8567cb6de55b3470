/*
 * Shows the red-packet withdrawal screen with balances, a tier selector and the withdraw flow.
 * Buttons are wired once the UI has loaded, three balance lines are filled from PlayerCashPoint, a
 * HongbaoTixian2_Jine selector is built and the open event is reported. A withdraw click runs
 * onClickTixian, then a WeChat login and user-info fetch when no user info is cached, then the
 * tier checks, then the server request. isTixianDoing stays set for the length of that request and
 * blocks closing until the server answers.
 */
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;

namespace HitBall
{
    public class HongbaoTixian2Win : BaseWindow
    {
        //------------------------------- 红包广告 -------------------------------------
        AD_LoadMsg adYuans;
        //-------------------------------------------------------------------------------
        private HongbaoTixian2_Jine jine;

        /// <summary>
        /// Invoked with true only when the window closes through the back button.
        /// </summary>
        protected Callback<bool> cbOnClose;

        private GComponent infos;
        private GButton btnTixian;

        private Controller ctrlState;
        private List<GButton> items0 = new List<GButton>();
        private bool isTixianDoing = false;

        private List<GButton> items1 = new List<GButton>();

        /// <summary>
        /// Raw WeChat user-info JSON, read from GameData or received from the login flow;
        /// gotoTixian parses it.
        /// </summary>
        private string userinfo = "";

        public HongbaoTixian2Win(Callback<bool> callbackOnClose = null)
        {
            cbOnClose = callbackOnClose;
            // Passes onUIComlete as the callback for when the view is built; children are only
            // looked up there.
            createUI_TopTop("HitBall", "HongbaoTixian2WinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            adYuans = AddComp<AD_LoadMsg>(new AD_LoadMsg(GetChild(mainView, "ad"), true, "tx_msg"));
            GetChild("btnBack").onClick.Set(onClose);
            ctrlState = view.GetController("state");
            GetChild("sugg_desc/btnProtocol").onClick.Set(onClickProtocol);

            GetChild("btnZhuanqian").onClick.Set(onClickZhuanqian);
            btnTixian = GetChild("btnTixian").asButton;
            btnTixian.onClick.Set(onClickTixian);
            // Controller page 1 hides the description entry when no description URL is set; page 0
            // shows it.
            GetChild("sugg_desc").asCom.GetController("noDesc").selectedIndex = string.IsNullOrEmpty(HongbaoData.descUrl) ? 1 : 0;
            GetChild("sugg_desc/btnDesc").onClick.Set(onClickDesc);
            GetChild("sugg_desc/btnSugg").onClick.Set(onClickSugg);

            infos = GetChild("infos").asCom;
            infos.GetChild("btnRecord").onClick.Set(onClickRecord);
            infos.GetChild("userId").text = "用户ID：" + PlatformUtils.GetLsn();
            showAmounts();

            // The selector must exist before any withdraw click, because
            // gotoTixianAfterGetUserInfo reads its current tier.
            jine = AddComp(new HongbaoTixian2_Jine(GetChild("jine0")));
            HongbaoData.SendOpenTixianUIEventRequest();
        }

        /// <summary>
        /// Reformats the three balance lines; called on open and again after each successful
        /// withdrawal.
        /// </summary>
        private void showAmounts()
        {
            infos.GetChild("cash").text = string.Format(GameStrings.Get("tipTixianCashAmount"), PlayerCashPoint.inst.cash);
            infos.GetChild("cashPoint").text = string.Format(GameStrings.Get("tipTixianCashPoint"), PlayerCashPoint.inst.amount, PlayerCashPoint.inst.cashOfAmount);
            infos.GetChild("total").text = string.Format(GameStrings.Get("tipTixianCashTotal"), PlayerCashPoint.inst.cashTotal);
        }

        void onClose()
        {
            // Closing is refused while a withdrawal request is in flight, so the server callback
            // in gotoTixian still finds the window open.
            if (isTixianDoing)
            {
                new TipFloatWin("正在提现，请稍候", 1f);
            }
            else
            {
                adYuans?.CloseAD();
                cbOnClose?.Invoke(true);
                Close();
            }
        }

        void onClickZhuanqian()
        {
            // Closes the ad before opening the earning window; this window itself stays open.
            adYuans?.CloseAD();
            new HongbaoZhuanqianWin();
        }

        private void onClickRecord()
        {
            new HongbaoRecordWin();
        }

        private void onClickProtocol()
        {
            PlatformUtils.OpenUserAgreementByWeb();
        }

        private void onClickDesc()
        {
            PlatformUtils.OpenActivityWeb(HongbaoData.descUrl, "提现说明");
        }

        private void onClickSugg()
        {
            PlatformUtils.OpenFeedback();
        }

        private void onClickTixian()
        {
            // A cached user-info string skips WeChat login; only an empty or missing value starts
            // it.
            userinfo = GameData.GetString("wechat_userinfo");
            if (string.IsNullOrEmpty(userinfo))
            {
                PlatformUtils.WechatLogin(onWechatLogin);
            }
            else
            {
                gotoTixianAfterGetUserInfo();
            }
        }

        /// <summary>
        /// First step of the login chain; a failed login is reported to the server as a failed
        /// WeChat login event.
        /// </summary>
        private void onWechatLogin(bool isLogined)
        {
            if (isLogined)
            {
                PlatformUtils.WechatGetUserInfo(onWechatGetUserInfo);
            }
            else
            {
                new TipFloatWin("微信登录后才可提现哦", 2f);
                HongbaoData.SendWxLoginEventRequest(false);
            }
        }

        private void onWechatGetUserInfo(bool isSucc, string info)
        {
            if (isSucc && !string.IsNullOrEmpty(info))
            {
                HongbaoData.SendWxLoginEventRequest(true);
                Debug.Log("登录用户：" + info);
                // Caches the info so later withdrawals skip login.
                GameData.SetString("wechat_userinfo", info);
                userinfo = info;
                gotoTixianAfterGetUserInfo();
            }
            else
            {
                new TipFloatWin("微信登录后才可提现哦", 2f);
                HongbaoData.SendWxLoginEventRequest(false);
            }
        }

        /// <summary>
        /// Rules by tier type: no tier selected or below 1 cannot be withdrawn; type 1 is a
        /// one-time tier that needs unlockTankId of at least 5; any other type needs its amount
        /// to be no more than cashTotal.
        /// </summary>
        private void gotoTixianAfterGetUserInfo()
        {
            TixianConfigActivity conf = jine.currConfig;
            if (conf == null || conf.type < 1)
            {
                new TipFloatWin("不可提现", 1f);
            }
            else if (conf.type == 1)
            {
                if (conf.isComplete)
                {
                    new TipFloatWin("已完成提现", 1f);
                }
                else if (PlayerData.me.unlockTankId < HongbaoData.UnlockTankId)
                {
                    new TipFloatWin("未达成目标", 1f);
                }
                else
                {
                    gotoTixian(conf);
                }
            }
            else
            {
                // Example: with cashTotal 3, a tier of 5 is refused as an insufficient balance,
                // while a tier of 2 goes ahead.
                if (conf.amount > PlayerCashPoint.inst.cashTotal)
                {
                    new TipFloatWin("余额不足", 1f);
                }
                else
                {
                    gotoTixian(conf);
                }
            }
        }

        private void gotoTixian(TixianConfigActivity conf)
        {
            // Set before sending and cleared only inside the server callback, whether the request
            // succeeds or fails.
            isTixianDoing = true;
            // JsonUtility turns userinfo into a WechatUserInfo; the callback refreshes balances
            // only on success but always shows the server's message for three seconds.
            HongbaoData.SendTixianToServer(JsonUtility.FromJson<WechatUserInfo>(userinfo), conf, (bool isSucc, string msg) =>
            {
                isTixianDoing = false;
                if (isSucc)
                {
                    showAmounts();
                }
                new TipFloatWin(msg, 3f);
            });
        }
    }
}
