/*
 * Shows the domestic cash red-packet result window. The base class builds the FairyGUI view,
 * credits the amount through onGot as soon as the UI is ready, and can credit it a second time
 * through onDoubleGot after a rewarded video finishes. Subclasses choose the ad slot name and
 * assign onGot and onDoubleGot before calling base.onUIComlete, because the base invokes onGot
 * inside that method. Each subclass's static Show builds the overseas Hw window instead when
 * GameCtrl.isOverSeaVersion is set. A three-step countdown runs on open and restarts after a
 * doubled reward.
 */
using FairyGUI;



using UnityEngine;


namespace HitBall
{
    public class HongbaoCashOpenedWin : BaseWindow
    {
        /// <summary>
        /// Invoked once with the base cash inside onUIComlete, so it must be assigned before
        /// base.onUIComlete runs or that credit is skipped.
        /// </summary>
        public Callback<float> onGot;

        /// <summary>
        /// Invoked from DoubleGot with the same base cash, so the total credit becomes twice cash;
        /// for example 0.3 plus 0.3 matches the 0.6 shown.
        /// </summary>
        public Callback<float> onDoubleGot;

        protected GTextField txtAmount;
        protected GTextField txtTotal;

        GButton btnGet2;
        GButton btnTixian;
        GButton btnClose;

        GGraph effect;
        protected float cash;
        /// <summary>
        /// When null or empty, no video button is created and the double option never appears.
        /// </summary>
        protected string adName;

        AD_LoadMsg adYuans;
        AD_VideoButtion ad;

        /// <summary>
        /// Controller named "countDown"; startCountDown sets its page to 3, and countDown steps it
        /// down by one page each second.
        /// </summary>
        protected Controller ctrlCountDown;

        /// <summary>
        /// Either invoked by doClose or handed on to HongbaoTixianWin.Show when the player chooses
        /// to withdraw.
        /// </summary>
        Callback<bool> cbOnClose;
        
        public HongbaoCashOpenedWin(float cash, string adName = null, Callback<bool> callbackOnClose = null)
        {
            this.cash = cash;
            this.adName = adName;
            cbOnClose = callbackOnClose;

            createUI_TopTop("HitBall", "HongbaoCashOpenedWinUI", onUIComlete,
                    true, true, true);
        }

        public virtual void onUIComlete()
        {
            GameCtrl.PlayShortSound("Sound_inform");

            // Kept as a field so both exit paths, doClose and onClickTixian, can close it.
            adYuans = this.AddComp(new AD_LoadMsg(GetChild( mainView, "ad"), true, "load_msg"));

            // The credit happens before the labels are filled, so the total label below is read
            // after the credit.
            onGot?.Invoke(cash);

            ctrlCountDown = view.GetController("countDown");
            startCountDown();



            txtAmount = GetChild("amount").asTextField;
            txtTotal = GetChild("amountTotal").asTextField;
            // "0.##" drops trailing zeros, so 0.5 becomes "0.5元", 1.234 becomes "1.23元" and 2
            // becomes "2元".
            txtAmount.text = string.Format("{0:0.##}元", cash);
            txtTotal.text = string.Format("{0:0.##}", PlayerCashPoint.inst.cashTotal);

            btnClose = GetChild("btnClose").asButton;
            btnTixian = GetChild("btnTixian").asButton;
            btnGet2 = GetChild("btnGet2").asButton;

            effect = GetChild("effectBtnTixian").asGraph;

            btnClose.onClick.Set(doClose);
            btnTixian.onClick.Set(onClickTixian);



            // Starting state: the double button stays hidden until the ad reports ready.
            btnGet2.visible = false;
            btnTixian.visible = true;
            effect.visible = false;

            // The prefab arrives in a callback; the instantiated GameObject is placed at z 100 and
            // scale 85, then wrapped in a GoWrapper on the "effectBtnTixian" graph.
            GameCtrl.inst.GetEffectPrefab("hongbao_btn_sg", (prefab) =>
            {
                GameObject go = GameObject.Instantiate(prefab);
                go.transform.localPosition = new Vector3(0, 0, 100);
                go.transform.localScale = Vector3.one * 85;
                go.transform.localRotation = Quaternion.identity;
                GGraph eff = GetChild("effectBtnTixian").asGraph;
                // The graph's existing display object is disposed before the native object
                // replaces it.
                eff.displayObject.Dispose();
                eff.SetNativeObject(new GoWrapper(go));
            });



            // Without an ad slot, the withdraw button and its effect are shown straight away.
            if (string.IsNullOrEmpty(adName))
            {
                btnGet2.visible = false;
                btnTixian.visible = true;
                effect.visible = true;
            }
            else
            {
                // With an ad slot, visibility of btnGet2 is driven by onAdReady and the second
                // credit by onAdPlayed.
                ad = this.AddComp(
                    new AD_VideoButtion(btnGet2, adName, onAdPlayed, onAdReady, null));
            }
        }

        /// <summary>
        /// Passes btnTixian.visible to the close callback. It is false only while an ad is ready
        /// and the double reward has not yet been claimed.
        /// </summary>
        void doClose()
        {
            adYuans?.CloseAD();

            cbOnClose?.Invoke(btnTixian.visible);
            Close();


        }
        /// <summary>
        /// Cancels any pending tick first so a restart doesn't run two chains; the chain goes 3, 2,
        /// 1, 0 over three seconds and stops at 0.
        /// </summary>
        void startCountDown()
        {
            clearTimer(countDown);
            ctrlCountDown.selectedIndex = 3;
            doOnce(1, countDown);
        }
        void countDown(object o)
        {
            --ctrlCountDown.selectedIndex;
            if(ctrlCountDown.selectedIndex > 0)
            {
                doOnce(1, countDown);
            }
        }

        /// <summary>
        /// Closes this window and passes cbOnClose to the withdrawal window instead of invoking it
        /// here.
        /// </summary>
        void onClickTixian()
        {
            adYuans?.CloseAD();
            Close();
            HongbaoTixianWin.Show(cbOnClose);
        }

        /// <summary>
        /// Both branches show the effect; a ready ad only swaps the withdraw button for the double
        /// button.
        /// </summary>
        void onAdReady(bool isReady)
        {
            if (isReady)
            {
                btnGet2.visible = true;
                btnTixian.visible = false;
                effect.visible = true;

            }
            else
            {
                btnGet2.visible = false;
                btnTixian.visible = true;
                effect.visible = true;
            }
 
        }

        /// <summary>
        /// On a finished video, the double button is hidden so it can't be claimed again, the
        /// countdown restarts, and the second credit is paid. An unfinished video shows the
        /// "noAdVideo" tip instead.
        /// </summary>
        void onAdPlayed(bool isFinished)
        {
            if(isFinished)
            {
                btnGet2.visible = false;
                btnTixian.visible = true;
                effect.visible = true;

                startCountDown();

                DoubleGet();
            }else
            {
                new TipFloatWin( GameStrings.Get("noAdVideo"));
            }
        }

        /// <summary>
        /// The label shows cash times two, so 0.25 is shown as "0.5元", and the total is read again
        /// after onDoubleGot.
        /// </summary>
        public void DoubleGet()
        {


            onDoubleGot?.Invoke(cash);

            txtAmount.text = string.Format("{0:0.##}元", cash * 2);
            txtTotal.text = string.Format("{0:0.##}", PlayerCashPoint.inst.cashTotal);
        }

    }

    /// <summary>
    /// Level-up packet with ad slot "double_goal_mfzs"; both the first and the doubled payout add
    /// straight to PlayerCashPoint.inst.cash.
    /// </summary>
    public class HongbaoNewLevelWin2 : HongbaoCashOpenedWin
    {
        public static void Show(float cash, Callback<bool> onClose = null)
        {
            if (GameCtrl.isOverSeaVersion)
                new HwHongbaoNewLevelWin(cash, onClose);
            else
                new HongbaoNewLevelWin2(cash, onClose);
        }

        public HongbaoNewLevelWin2(float cash, Callback<bool> onClose = null)
            : base(cash, "double_goal_mfzs", onClose)
        {
        }

        public override void onUIComlete()
        {
            // Assigned before base.onUIComlete because the base invokes onGot during that call.
            onGot = (_cash) =>
            {
                PlayerCashPoint.inst.cash += _cash;
            };

            onDoubleGot = (_cash) =>
            {
                PlayerCashPoint.inst.cash += _cash;
            };

            base.onUIComlete();
        }
    }

    /// <summary>
    /// Endless-mode packet with ad slot "level_continue"; the first payout also uses up one of
    /// today's endless chances, and the doubled payout does not.
    /// </summary>
    public class HongbaoStageEndlessWin2 : HongbaoCashOpenedWin
    {
        public static void Show( float cash, Callback<bool> callback)
        {
            if (GameCtrl.isOverSeaVersion)
                new HwHongbaoStageEndlessWin(cash, callback);
            else
                new HongbaoStageEndlessWin2(cash, callback);
        }

        public HongbaoStageEndlessWin2(float cash, Callback<bool> callback)
            : base(cash, "level_continue", callback)
        {
        }

        public override void onUIComlete()
        {

            onGot = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByEndlessMode(_cash);
                //广告看的免费次数
                PlayerCashPoint.inst.useEndlessChanceToday();
            };

            onDoubleGot = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByEndlessMode(_cash);
            };

            base.onUIComlete();
        }
    }

    /// <summary>
    /// Normal-stage packet with ad slot "js_new"; both payouts go through AddCashByNormalMode.
    /// </summary>
    public class HongbaoStageNormalWin2 : HongbaoCashOpenedWin
    {
        public static void Show( float cash, Callback<bool> onClose)
        {
            if (GameCtrl.isOverSeaVersion)
                new HwHongbaoStageNormalWin(cash, onClose);
            else
                new HongbaoStageNormalWin2(cash, onClose);
        }

        public HongbaoStageNormalWin2(float cash,  Callback<bool> onClose)
            : base(cash, "js_new", onClose)
        {

        }

        public override void onUIComlete()
        {

            onGot = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByNormalMode(_cash);
            };
            
            onDoubleGot = (_cash) =>
            {
                PlayerCashPoint.inst.AddCashByNormalMode(_cash);
            };
            base.onUIComlete();
        }
    }
}
