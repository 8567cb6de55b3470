/*
 * Base overseas red-packet window with two stages: an unopened "cash red packet" view, then an
 * opened view showing the USD amount. With an ad slot name, the UI is built only after the video
 * button reports ready (the window closes if it isn't), and opening needs a finished video.
 * Without an ad slot, the UI is built at once and the no-ad button opens directly. Subclasses
 * assign onOpened after base.onUIComlete, and the close callback receives whether the packet was
 * opened.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public abstract class HwHongbao_CollectWin : BaseWindow
    {

        /// <summary>
        /// Receives the amount to credit; on the special five-unit path it receives 0 and doOpened
        /// adds the cash itself.
        /// </summary>
        public Callback<float> onOpened;
        public GTextField txtAmount;
        public GTextField txtTipAD;
        public GTextField txtTipNeed;

        public GTextField txtTipMsg;
        protected Callback<bool> cbOnClose;
        protected float cash;

        protected string adName;


        /// <summary>
        /// When non-empty, txtTipNeed is hidden in the opened view.
        /// </summary>
        protected string uiBtnOpened;



        AD_VideoButtion ad;

        Controller ctrlOpened;

        GButton btnCollectNoAD;
        GButton btnCollect;
        GButton btnClose;

        /// <summary>
        /// Both flags are set together in Open and never cleared, so each window opens at most
        /// once.
        /// </summary>
        public bool isOpening;
        public bool isOpened;

        public HwHongbao_CollectWin(float cash, string adName, Callback<bool> callbackOnClose = null, string uiBtnOpened = null)
        {
            init(cash, adName, callbackOnClose, uiBtnOpened);
        }

        /// <summary>
        /// Overload without a close callback; doClose then only closes the window.
        /// </summary>
        public HwHongbao_CollectWin(float cash, string adName = null)
        {
            init(cash, adName, null, null);
        }

        private void init(float cash, string adName, Callback<bool> cbOnClose, string uiBtnOpened)
        {
            this.cash = cash;
            this.adName = adName;
            this.uiBtnOpened = uiBtnOpened;
            this.cbOnClose = cbOnClose;

            if (!string.IsNullOrEmpty(adName))
            {
                // The video button is created with no GButton; its ready report decides whether
                // any UI gets built.
                ad = this.AddComp(new AD_VideoButtion(null, adName, onAdPlayed, onAdReady));
            }
            else
            {
                createUI();
            }
        }
        private void onAdReady(bool isReady)
        {
            if (isReady)
            {
                createUI();
            }
            else
            {
                // No ad available: the window closes before any UI exists, and the callback gets
                // false.
                doClose();
            }
        }

        void createUI()
        {
            createUI_TopTop("HitBall", "HwHongbaoCollectWinUI", onUIComlete,
                    true, true, true);
        }

        public virtual void onUIComlete()
        {
            GameCtrl.PlayShortSound("Sound_inform");

            btnClose = GetChild("win/btnClose").asButton;
            btnClose.onClick.Set(doClose);
            btnClose.visible = false;
            // The close button appears after three seconds, or earlier if showOpened runs first.
            doOnce(3, () =>
            {
                btnClose.visible = true;
            });

            btnCollect = GetChild("btnCollect").asButton;
            btnCollect.onClick.Set(onClickOpen);
            // Exactly one of the two collect buttons is shown, chosen by whether an ad slot was
            // given.
            btnCollect.visible = !string.IsNullOrEmpty(adName);

            btnCollectNoAD = GetChild("btnCollectNoAD").asButton;
            btnCollectNoAD.onClick.Set(onClickOpen);
            btnCollectNoAD.visible = string.IsNullOrEmpty(adName);

            ctrlOpened = comp.GetController("opened");
            // Page 0 is the unopened view and page 1 the opened view.
            ctrlOpened.selectedIndex = 0;

            txtAmount = GetChild("amount").asTextField;
            txtTipAD = GetChild("tipAD").asTextField;
            txtTipNeed = GetChild("tipNeed").asTextField;
            txtTipMsg = GetChild("tipMsg").asTextField;

            txtAmount.text = "现金红包";
        }

        public void Open()
        {
            // Prevents a second credit from repeated clicks or a late ad callback.
            if (isOpened || isOpening)
                return;
            isOpening = true;
            isOpened = true;
            btnCollect.visible = false;

            doOpened();
        }

        /// <summary>
        /// Special path: if cashTotal is below the unfinished special target, and adding 5 both
        /// reaches that target and stays within maxYuans, the amount becomes 5. For example, total
        /// 27 with target 30 and max 40 credits 5, while total 24 (24 plus 5 is 29, below 30) takes
        /// the normal path.
        /// </summary>
        void doOpened()
        {
            // 修改直接完成 新手任务 变量cash
            if (PlayerCashPoint.inst.maxBalance > 0)
            {
                float specialHongbaoConfNotComplete = HongbaoData.GetSpecialHongbaoConfNotComplete();
                if (specialHongbaoConfNotComplete > 0)
                {
                    float maxYuans = PlayerCashPoint.CashYuan(PlayerCashPoint.inst.maxBalance);
                    if (PlayerCashPoint.inst.cashTotal < specialHongbaoConfNotComplete
                        && PlayerCashPoint.inst.cashTotal + 5 >= specialHongbaoConfNotComplete
                        && PlayerCashPoint.inst.cashTotal + 5 <= maxYuans
                        )
                    {
                        cash = 5;
                        // showOpened runs before the credit so the label shows the replaced 5.00
                        // amount.
                        showOpened();
                        onOpened?.Invoke(0);
                        PlayerCashPoint.inst.cash += cash;
                        txtTipNeed.visible = false;
                        return;
                    }
                }

            }

            showOpened();
            onOpened?.Invoke(cash);
        }

        void showOpened()
        {
            // "F2" always shows two decimals, so 0.5 becomes "0.50" followed by a smaller "USD"
            // through the size tag.
            txtAmount.text = string.Format("{0:F2}[size=35]USD[/size]", cash);
            ctrlOpened.selectedIndex = 1;
            txtTipNeed.visible = string.IsNullOrEmpty(uiBtnOpened);

            btnClose.visible = true;
        }



        /// <summary>
        /// The window closes before the callback runs; the callback gets false if the packet was
        /// never opened.
        /// </summary>
        void doClose()
        {
            Close();
            cbOnClose?.Invoke(isOpened);
        }

        void onAdPlayed(bool isFinished)
        {
            if (isFinished)
            {
                Open();
            }
            else
            {
                new TipFloatWin( GameStrings.Get("noAdVideo"));
            }
        }

        /// <summary>
        /// With no ad slot, opening is direct; otherwise the click is forwarded to the video
        /// button, whose finished callback calls Open.
        /// </summary>
        void onClickOpen()
        {
            if (ad == null)
            {
                Open();
            }
            else
            {
                ad.onClickMe();
            }
        }
    }
}
