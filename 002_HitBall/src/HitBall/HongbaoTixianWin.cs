using DG.Tweening;
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;


namespace HitBall
{
    /// <summary>
    /// Runs the withdrawal window. Row 0 shows server-configured tiers and row 1 shows preset cash
    /// amounts above the player's current total. currJine holds the chosen amount, and refreshJine
    /// redraws both rows and picks a default when none is chosen. Withdrawing needs the agreement
    /// box ticked and stored WeChat user info, which it gets through login first if needed. It then
    /// checks the chosen tier and sends the request, and isTixianDoing blocks closing until the
    /// reply arrives.
    /// </summary>
    public class HongbaoTixianWin : BaseWindow
    {
        /// <summary>
        /// Creates a HongbaoTixian2Win with the optional close callback, not an instance of this
        /// class.
        /// </summary>
        public static void Show(Callback<bool> callbackOnClose = null)
        {
            new HongbaoTixian2Win(callbackOnClose);
        }

        List<GButton> items0 = new List<GButton>();
        List<GButton> items1 = new List<GButton>();

        AD_VideoButtion ad;

        GComponent infos;
        GButton btnTixian;
        GButton chkAccept;
        Controller ctrlState;

        /// <summary>
        /// JSON of the WeChat user info, read from GameData when withdrawing.
        /// </summary>
        string userinfo = "";

        public HongbaoTixianWin()
        {
            createUI_TopTop("HitBall", "HongbaoTixianWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            GetChild(mainView, "btnBack").onClick.Set(onClose);
            ctrlState = view.GetController("state");
            chkAccept = GetChild("chkAccept").asButton;
            chkAccept.selected = true;
            chkAccept.onChanged.Set(refreshBtnTixian);
            GetChild("btnProtocol").onClick.Set(onClickProtocol);
            GetChild("btnZhuanqian").onClick.Set(() => { new HongbaoZhuanqianWin(); });
            btnTixian = GetChild("btnTixian").asButton;
            btnTixian.onClick.Set(onClickTixian);

            // Index 1 hides the description entry when no description link is set.
            GetChild("sugg_desc").asCom.GetController("noDesc").selectedIndex = string.IsNullOrEmpty(HongbaoData.descUrl) ? 1 : 0;
            GetChild("sugg_desc/btnDesc").onClick.Set(onClickDesc);
            GetChild("sugg_desc/btnSugg").onClick.Set(onClickSugg);

            infos = GetChild("infos").asCom;
            infos.GetChild("btnRecord").onClick.Set(onClickRecord);
            infos.GetChild("userId").text = "用户ID：" + PlatformUtils.GetLsn();
            showAmounts();

            // Reports to the server that the withdrawal screen was opened.
            HongbaoData.SendOpenTixianUIEventRequest();
        }

        void showAmounts()
        {
            infos.GetChild("cash").text = string.Format(GameStrings.Get("tipTixianCashAmount"), PlayerCashPoint.inst.cash);
            infos.GetChild("cashPoint").text = string.Format(GameStrings.Get("tipTixianCashPoint"), PlayerCashPoint.inst.amount, PlayerCashPoint.inst.cashOfAmount);
            infos.GetChild("total").text = string.Format(GameStrings.Get("tipTixianCashTotal"), PlayerCashPoint.inst.cashTotal);
            // Clearing the selection makes refreshJine pick a default again, for example after a
            // successful withdrawal.
            currJine = 0;
            refreshJine();
        }

        /// <summary>
        /// Closing is refused while a withdrawal is pending or while the agreement box is unticked.
        /// </summary>
        void onClose()
        {
            if (isTixianDoing)
            {
                new TipFloatWin("正在提现，请稍候", 3f);
                return;
            }

            if (!chkAccept.selected)
            {
                new TipFloatWin("请阅读并接受用户协议", 3f);
                return;
            }
            Close();
        }

        float currJine;

        bool isTixianDoing;

        void refreshJine()
        {
            refreshJine0();
            refreshJine1();
            // With nothing chosen, the first row-0 tier not yet complete is picked, otherwise the
            // first row-1 amount. Then the method runs once more to draw that selection, and the
            // second pass ends because currJine is now positive.
            if (currJine <= 0)
            {
                foreach (var item in items0)
                {
                    var conf = (item.data as TixianConfigActivity);
                    if (!conf.isComplete)
                    {
                        currJine = conf.amount;
                        break;
                    }
                }
                if (currJine <= 0 && items1.Count > 0)
                    currJine = (float)items1[0].data;

                // With no tier left to choose, nothing is selected.
                if (currJine > 0)
                    refreshJine();
                else
                    refreshBtnTixian();
            }
            else
                refreshBtnTixian();
        }

        void refreshJine0()
        {
            var com_jine = GetChild("jine0").asCom;
            var ctrlJine = com_jine.GetController("jine");
            items0.Clear();
            // At most three tiers are shown. Buttons past the configured count are hidden.
            for (int i = 0; i < 3; i++)
            {
                GButton btn = com_jine.GetChild("btn" + i).asButton;
                btn.visible = i < HongbaoData.tixianConfigs.Count;
                if (btn.visible)
                {
                    TixianConfigActivity conf = HongbaoData.tixianConfigs[i];
                    btn.GetChild("mark").visible = conf.type == 1;
                    btn.GetChild("mark").text = "任务";

                    btn.title = conf.amount + "元";
                    btn.data = conf;
                    // Selection is matched by amount, so two tiers with the same amount would both
                    // appear selected.
                    btn.selected = currJine == conf.amount;
                    btn.onClick.Set(onClickItem0);
                    items0.Add(btn);
                    if (btn.selected)
                    {
                        ctrlJine.selectedIndex = i;
                        com_jine.GetChild("desc").text = conf.desc;
                    }
                }
            }
            // State 1 is used when the server sent no tiers.
            ctrlState.selectedIndex = items0.Count > 0 ? 0 : 1;
            // With no selected tier, the description falls back to the first tier's text.
            if (ctrlState.selectedIndex == 0 && string.IsNullOrEmpty(com_jine.GetChild("desc").text))
            {
                com_jine.GetChild("desc").text = HongbaoData.tixianConfigs[0].desc;
            }
        }

        void refreshJine1()
        {
            var cashes = new List<float>(PlayerCashPoint.CASHES);
            int length = cashes.Count;
            // A special reward raises the first amount by 5 and hides the last entry from the
            // buttons, because length drops by one.
            if (HongbaoData.GetSpecialHongbaoConf() > 0)
            {
                cashes[0] += 5;
                length--;
            }
            int index = 0;

            // index stops at the first amount above the current total. For example, amounts 1, 5,
            // 10, 20 and a total of 6 give index 2, so the buttons show 10 and 20 and the third is
            // hidden.
            for (; index < cashes.Count; index++)
                if (PlayerCashPoint.inst.cashTotal >= cashes[index])
                    continue;
                else
                    break;
            var com_jine = GetChild("jine1").asCom;
            items1.Clear();
            for (int i = 0; i < 3; i++)
            {
                GButton btn = com_jine.GetChild("btn" + i).asButton;
                btn.visible = i + index < length;
                if (btn.visible)
                {
                    float cash = cashes[i + index];
                    btn.GetChild("mark").visible = false;
                    btn.title = cash + "元";
                    btn.data = cash;
                    btn.selected = currJine == cash;
                    btn.onClick.Set(onClickItem1);
                    items1.Add(btn);
                }
            }
        }

        void refreshBtnTixian()
        {
            // The withdraw button depends only on the agreement box, not on the chosen amount.
            btnTixian.enabled = chkAccept.selected;
        }

        void onClickItem0(EventContext context)
        {
            var data = (((context.sender as GButton).data) as TixianConfigActivity);
            // A completed tier keeps the previous selection, but both rows are still redrawn.
            if (data.isComplete)
            {
                new TipFloatWin("已不可再提现", 3f);
            }
            else
                currJine = data.amount;
            refreshJine();
        }

        void onClickItem1(EventContext context)
        {
            // The amount is stored boxed as a float. A missing value becomes 0, which makes
            // refreshJine pick a default.
            var data = (((context.sender as GButton).data) as float?);
            currJine = data ?? 0;
            refreshJine();
        }

        void onClickRecord()
        {
            new HongbaoRecordWin();
        }

        void onClickProtocol()
        {
            PlatformUtils.OpenUserAgreementByWeb();
        }

        void onClickDesc()
        {
            PlatformUtils.OpenActivityWeb(HongbaoData.descUrl, "提现说明");
        }

        void onClickSugg()
        {
            PlatformUtils.OpenFeedback();
        }

        void onClickTixian()
        {
            if (!chkAccept.selected)
            {
                new TipFloatWin("请阅读并接受用户协议", 3f);
                return;
            }

            // When no user info is stored, login and info fetch run first. onWechatGetUserInfo
            // then stores the info and calls this method again, which now goes straight to the
            // tier check.
            userinfo = GameData.GetString("wechat_userinfo", "");
            if (string.IsNullOrEmpty(userinfo))
            {
                PlatformUtils.WechatLogin(onWechatLogin);
            }
            else
            {
                gotoTixianAfterGetUserInfo();
            }
        }

        void onWechatLogin(bool isLogined)
        {
            if (isLogined)
            {
                PlatformUtils.WechatGetUserInfo(onWechatGetUserInfo);
            }
            else
            {
                new TipFloatWin("微信登录后才可提现哦", 3f);
                HongbaoData.SendWxLoginEventRequest(false);
            }
        }

        void onWechatGetUserInfo(bool isSucc, string info)
        {
            if (isSucc && !string.IsNullOrEmpty(info))
            {
                HongbaoData.SendWxLoginEventRequest(true);
                GameData.SetString("wechat_userinfo", info);
                // Runs the withdraw click again now that the user info is stored.
                onClickTixian();
            }
            else
            {
                new TipFloatWin("微信登录后才可提现哦", 3f);
                HongbaoData.SendWxLoginEventRequest(false);
            }
        }

        void gotoTixianAfterGetUserInfo()
        {
            // Checked again because this step can be reached after an asynchronous login, during
            // which the box may have been unticked.
            if (!chkAccept.selected)
            {
                new TipFloatWin("请阅读并接受用户协议", 3f);
                return;
            }
            // Only row-0 tiers are searched. A row-1 amount with no matching row-0 tier ends in
            // the insufficient-balance tip.
            var btn = items0.Find((GButton item) => ((TixianConfigActivity)item.data).amount == currJine);
            if (btn != null)
            {
                var conf = ((TixianConfigActivity)btn.data);
                // Task tiers need the tank unlock. Other tiers need a total balance of at least
                // the tier amount.
                if (conf.type == 1)
                {
                    if (PlayerData.me.unlockTankId < HongbaoData.UnlockTankId)
                    {
                        new TipFloatWin("未达成目标", 3f);
                        return;
                    }
                    else
                    {
                        gotoTixian(conf);
                    }
                }
                else
                {
                    if (conf.amount > PlayerCashPoint.inst.cashTotal)
                    {
                        new TipFloatWin("余额不足", 3f);
                        return;
                    }
                    else
                    {
                        gotoTixian(conf);
                    }
                }
            }
            else
            {
                new TipFloatWin("余额不足", 3f);
            }
        }

        void gotoTixian(TixianConfigActivity conf)
        {
            // Set until the server reply arrives, so the window cannot be closed during the
            // request.
            isTixianDoing = true;
            HongbaoData.SendTixianToServer(JsonUtility.FromJson<WechatUserInfo>(userinfo), conf, (bool isSucc, string msg) =>
            {
                isTixianDoing = false;
                if (isSucc)
                {
                    // On success, the amounts are redrawn and the selection is reset. The server
                    // message is shown in either case.
                    showAmounts();
                }

                new TipFloatWin(msg, 3f);
            });
        }
    }
}
