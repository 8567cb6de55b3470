/*
 * Main-screen withdraw button for the domestic version, refreshed every second through
 * doLoopBegin. It stays visible only while cash points are enabled, withdrawal configs exist and
 * cashTotal is below the maximum. When the total changes, it shows a gold tip below 5 or a tip
 * with the amount still needed for the next threshold, and hides both tips after 60 seconds. The
 * static inst refers to the last instance constructed.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class MainUI_BtnCashPoint : BaseComponent
    {
        public static MainUI_BtnCashPoint inst
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts at -1 so the first visible refresh always counts as a change.
        /// </summary>
        float amount = -1;
        GLabel tip;
        GLabel tipGold;

        public MainUI_BtnCashPoint(GObject obj) : base(obj)
        {
            inst = this;

            GetChild("btnTixian").onClick.Set(() =>
            {
                HongbaoTixianWin.Show();
            });

            tip = GetChild("tip").asLabel;
            tip.visible = false;

            tipGold = GetChild("tipGold").asLabel;//金币
            tipGold.visible = false;

            doLoopBegin(1, refresh);
        }

        public void refresh(object o = null)
        {
            bool visible = false;
            float cash = PlayerCashPoint.inst.cashTotal;

            if (PlayerCashPoint.isEnabled && !GameCtrl.isOverSeaVersion)
            {

                visible = HongbaoData.tixianConfigs.Count > 0 && cash < PlayerCashPoint.inst.getMaxCashTotal();
            }


            SetVisible(visible);
            // When hidden, the tips are not recalculated and amount keeps its old value.
            if (!visible)
                return;

            if (cash != amount)
            {
                amount = cash;
                hideTip();
                if (amount < 5)//金币tip
                {
                    tipGold.visible = true;
                }
                else
                {
                    // Target selection: an unfinished special target wins; otherwise CASHES[0] is
                    // used, plus 5 when any special config exists.
                    float amountNeed = PlayerCashPoint.CASHES[0];
                    float specialHongbaoConf = HongbaoData.GetSpecialHongbaoConfNotComplete();
                    if (specialHongbaoConf > 0)
                    {
                        amountNeed = specialHongbaoConf;
                    }
                    else
                    {
                        if (HongbaoData.GetSpecialHongbaoConf() > 0)
                        {
                            amountNeed += 5;
                        }
                    }

                    // For example, a target of 30 with a total of 27.4 leaves 2.6, which
                    // Mathf.Ceil shows as 3; the tip is hidden once nothing is left.
                    float cashLeft = amountNeed - PlayerCashPoint.inst.cashTotal;//需求表总额 限制 进度不发红包
                    tip.text = string.Format(GameStrings.Get("fmtTipCashNeededInt"), Mathf.Ceil(cashLeft));
                    tip.visible = cashLeft > 0;
                }

                // Each change of total schedules a hide of both tips 60 seconds later.
                doOnce(60, hideTip);
            }
        }

        void hideTip(object o = null)
        {
            tip.visible = false;//等级tip

            tipGold.visible = false;//金币tip
        }
    }
}
