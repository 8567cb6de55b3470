/*
 * Holds the shared red-packet window pieces. HongbaoBg drives the packet graphic: it swaps effect
 * prefabs into FairyGUI graphs, delays the close button, and runs a two-stage opening before
 * calling back. HongbaoCashWin and HongbaoGoldWin build on it; they are optionally gated by a
 * rewarded video through AD_VideoButtion, open the packet, credit cash or gold points through
 * PlayerCashPoint, and hand off to a follow-up window. HongbaoZhuanqianWin and HongbaoAwardGoldWin
 * are simple effect windows, and the award window closes itself after a short delay.
 */
using System;
using UnityEngine;
using FairyGUI;

namespace HitBall
{
	public class HongbaoZhuanqianWin : BaseWindow{
		public HongbaoZhuanqianWin(){
			createUI_TopTop( "HitBall", "HongbaoZhuanqianWinUI", onUIComlete  );
		}

		public void onUIComlete(){
			GetChild("btnClose").onClick.Set( Close );


			// Each effect follows one pattern: instantiate the loaded prefab, place it at
			// (0,10,100) scaled by 100, dispose the graph's current display object, and set a
			// GoWrapper around the instance as its new native object.
			GameCtrl.inst.GetEffectPrefab( "HB_zhuanqian1", (prefab)=>{
				GameObject obj = GameObject.Instantiate( prefab );
				obj.transform.localPosition = new Vector3(0, 10, 100);
				obj.transform.localScale = Vector3.one*100;
				obj.transform.localRotation = Quaternion.identity;
				var effect = GetChild("effect1").asGraph;
				effect.displayObject.Dispose();
				effect.SetNativeObject( new GoWrapper( obj ) );
			} );
			GameCtrl.inst.GetEffectPrefab( "HB_zhuanqian2", (prefab)=>{
				GameObject obj = GameObject.Instantiate( prefab );
				obj.transform.localPosition = new Vector3(0, 10, 100);
				obj.transform.localScale = Vector3.one*100;
				obj.transform.localRotation = Quaternion.identity;
				var effect = GetChild("effect2").asGraph;
				effect.displayObject.Dispose();
				effect.SetNativeObject( new GoWrapper( obj ) );
			} );
		}
	}

	public class HongbaoAwardGoldWin : BaseWindow{
        int amount;
		Callback callbackOnClose;

        public HongbaoAwardGoldWin(int amount, Callback onClose){
			this.amount = amount;
			callbackOnClose = onClose;
			createUI_TopTop( "HitBall", "HongbaoAwardGoldWinUI", onUIComlete  );
		}

        /// <summary>
        /// Closes before invoking the callback, so the callback runs after this window is gone;
        /// HongbaoGoldWin passes its own doClose here.
        /// </summary>
        void doClose(){
            Close();
            callbackOnClose?.Invoke();
		}

		public  void onUIComlete(){
			GameCtrl.PlayShortSound( "Sound_inform" );

			GetChild("amount").text = "x" + amount;
			GameCtrl.inst.GetEffectPrefab( "HBDK_jinzhuan", (prefab)=>{
				GameObject obj = GameObject.Instantiate( prefab );
				obj.transform.localPosition = new Vector3(0, 10, 100);
				obj.transform.localScale = Vector3.one*100;
				obj.transform.localRotation = Quaternion.identity;
				var effect = GetChild("effect").asGraph;
				effect.displayObject.Dispose();
				effect.SetNativeObject( new GoWrapper( obj ) );
			} );

			// Closes itself after 2.5 seconds; the player does not have to act.
			doOnce(2.5f, doClose);
		}
	}

	public class HongbaoBg: BaseComponent{
		/// <summary>
		/// isOpening covers the 0.25-second gap between Open and showOpened, and isOpened is set
		/// after that and is never reset here; the windows' Open checks both and ignores repeat
		/// calls.
		/// </summary>
		public bool isOpening;
		public bool isOpened;

		GGraph bg;
		GButton btnClose;
		/// <summary>
		/// Effect prefab for the button shown after opening; when it is null or empty, that button
		/// stays hidden.
		/// </summary>
		protected string uiBtnOpened;
		GButton btnOpen;
		GButton btnOpened;

        /// <summary>
        /// The close button stays hidden for the first 3 seconds. The opened button starts hidden
        /// and, once shown, runs the same close handler.
        /// </summary>
        public HongbaoBg(GObject obj, EventCallback0 onClickClose, EventCallback0 onClickOpen, string uiBtnOpen, string uiBtnOpened = null) : base(obj){
			this.uiBtnOpened = uiBtnOpened;

			GameCtrl.PlayShortSound( "Sound_inform" );
			btnClose = GetChild("btnClose").asButton;
			btnClose.onClick.Set(onClickClose);
			btnClose.visible = false;
			doOnce(3, ()=>{
				btnClose.visible = true;
			});
			bg = GetChild("bg").asGraph;

			btnOpen = GetChild("btnOpen").asButton;
			btnOpen.onClick.Set( onClickOpen );
			btnOpened = GetChild("btnOpened").asButton;
			btnOpened.visible = false;
			btnOpened.onClick.Set(onClickClose);


			GameCtrl.inst.GetEffectPrefab( "HB_bg0", (prefab)=>{
				GameObject obj = GameObject.Instantiate( prefab );
				obj.transform.localPosition = new Vector3(0, 10, 100);
				obj.transform.localScale = Vector3.one*100;
				obj.transform.localRotation = Quaternion.identity;
				
				bg.displayObject.Dispose();
				bg.SetNativeObject( new GoWrapper( obj ) );
			} );
			GameCtrl.inst.GetEffectPrefab( uiBtnOpen, (prefab)=>{
				GameObject obj = GameObject.Instantiate( prefab );
				obj.transform.localPosition = new Vector3(0, 10, 100);
				obj.transform.localScale = Vector3.one*100;
				obj.transform.localRotation = Quaternion.identity;
				var effect = btnOpen.GetChild("effect").asGraph;
				effect.displayObject.Dispose();
				effect.SetNativeObject( new GoWrapper( obj ) );
			} );
		}

		/// <summary>
		/// Hides the open button, collapses the close button through scaleX = 0, swaps in the
		/// HB_bg1 effect, and after 0.25 seconds runs showOpened with onShowed.
		/// </summary>
		public void Open(Callback onShowed){
			isOpening = true;
			btnClose.scaleX = 0;
			btnOpen.visible = false;

			GameCtrl.inst.GetEffectPrefab( "HB_bg1", (prefab)=>{
				GameObject obj = GameObject.Instantiate( prefab );
				obj.transform.localPosition = new Vector3(0, 10, 100);
				obj.transform.localScale = Vector3.one*100;
				obj.transform.localRotation = Quaternion.identity;
				bg.displayObject.Dispose();
				bg.SetNativeObject( new GoWrapper( obj ) );
			} );

			if(!String.IsNullOrEmpty(uiBtnOpened)){
				GameCtrl.inst.GetEffectPrefab( uiBtnOpened, (prefab)=>{
					GameObject obj = GameObject.Instantiate( prefab );
					obj.transform.localPosition = new Vector3(0, 10, 100);
					obj.transform.localScale = Vector3.one*100;
					obj.transform.localRotation = Quaternion.identity;
					var effect = btnOpened.GetChild("effect").asGraph;
					effect.displayObject.Dispose();
					effect.SetNativeObject( new GoWrapper( obj ) );
				} );
			}

			// doOnce hands its extra argument over as object, and showOpened casts it back to
			// Callback.
			doOnce(0.25f, showOpened, onShowed);
		}

		void showOpened(object cb){
			// btnOpened visibility is set inside the prefab callback, so the button appears only
			// once HB_bg2 has loaded; the state flags and onShowed below run at once.
			GameCtrl.inst.GetEffectPrefab( "HB_bg2", (prefab)=>{
				GameObject obj = GameObject.Instantiate( prefab );
				obj.transform.localPosition = new Vector3(0, 10, 100);
				obj.transform.localScale = Vector3.one*100;
				obj.transform.localRotation = Quaternion.identity;
				bg.displayObject.Dispose();
				bg.SetNativeObject( new GoWrapper( obj ) );

				btnOpened.visible = !String.IsNullOrEmpty(uiBtnOpened);
			} );
			btnClose.scaleX = 1;
			isOpening = false;
			isOpened = true;
			((Callback)cb)?.Invoke();
		}
	}

	/// <summary>
	/// Base window for cash packets. With an adName, the UI is built only after the ad reports
	/// ready, and tapping open plays the ad first; without one, the UI is built at once and tapping
	/// opens directly. Subclasses set onOpened to credit the opened amount.
	/// </summary>
	public abstract class HongbaoCashWin : BaseWindow{
		public GTextField txtAmount;
		public GTextField txtTipAD;
		public GTextField txtTipNeed;
		public GTextField txtTipMsg;

		protected Callback<bool> cbOnClose;
        /// <summary>
        /// Set by subclasses in onUIComlete; it receives 0 when the top-up path in doOpened is
        /// taken, because that path credits cash itself.
        /// </summary>
        public Callback<float> onOpened;

        protected float cash;
        protected string adName;
        protected string uiBtnOpened;

		AD_VideoButtion ad;
		Controller ctrlOpened;
		HongbaoBg hongbao;

		HongbaoTipNeed tipNeed;

		public HongbaoCashWin(float cash, string adName = null, Callback<bool> callbackOnClose = null, string uiBtnOpened = null){
			this.cash = cash;
			this.adName = adName;
			this.uiBtnOpened = uiBtnOpened;
			cbOnClose = callbackOnClose;
			if(!String.IsNullOrEmpty(adName)){
				ad = AddComp<AD_VideoButtion>(new AD_VideoButtion(null, adName, onAdPlayed, onAdReady));
			}else{
				createUI();
			}
		}

        /// <summary>
        /// If no ad is ready the window closes before any UI exists, and cbOnClose receives false
        /// because hongbao is still null.
        /// </summary>
        void onAdReady(bool isReady){
			if(isReady){
				createUI();
			}
			else{
				doClose();
			}
		}
        void createUI(){
			createUI_TopTop( "HitBall", "HongbaoCashWinUI", onUIComlete, true, true, true );
		}

		/// <summary>
		/// Subclasses call this first, since it assigns the text fields they then overwrite.
		/// </summary>
		public virtual void onUIComlete(){
			GameCtrl.PlayShortSound( "Sound_inform" );

			tipNeed = AddComp<HongbaoTipNeed>(new HongbaoTipNeed(GetChild(mainView, "tipNeed")));
			hongbao = AddComp<HongbaoBg>(new HongbaoBg(GetChild("bg"), doClose, onClickOpen, "HB_kai", uiBtnOpened));
			ctrlOpened = comp.GetController("opened");
			ctrlOpened.selectedIndex = 0;

			txtAmount = GetChild("amount").asTextField;
			txtTipAD = GetChild("tipAD").asTextField;
			txtTipNeed = GetChild("tipNeed").asTextField;
			txtTipMsg = GetChild("tipMsg").asTextField;

			txtAmount.text = "现金红包";
			// The threshold is rounded up, e.g. 29.5 shows as 30.
			txtTipNeed.text = string.Format("满{0}元才可以提现喔~",Mathf.CeilToInt(tipNeed.cashTixian));
		}


		/// <summary>
		/// Ignores calls while opening or after opening; touch stays off until showOpened turns it
		/// back on.
		/// </summary>
		public  void Open(){
			if(hongbao.isOpened || hongbao.isOpening){
				return;
			}
			hongbao.obj.touchable = false;
			hongbao.Open(doOpened);
		}

		void doOpened(){

			// Top-up rule: when an uncompleted special config exists and adding 5 to cashTotal
			// reaches it without exceeding the server cap, the packet becomes exactly 5. Example:
			// config 30, cashTotal 26, cap 50 gives 26 < 30, 31 >= 30 and 31 <= 50, so 5 is
			// credited.
			if(PlayerCashPoint.inst.maxBalance > 0){
				float hongbaoConf = HongbaoData.GetSpecialHongbaoConfNotComplete();//获取首次红包现金数
				if(hongbaoConf > 0){//存在首次红包配置
					float maxCash = PlayerCashPoint.CashYuan(PlayerCashPoint.inst.maxBalance);//最大可领现金
					//领5元补足红包
					if(PlayerCashPoint.inst.cashTotal < hongbaoConf && PlayerCashPoint.inst.cashTotal + 5 >= hongbaoConf && PlayerCashPoint.inst.cashTotal + 5 <= maxCash){
						cash = 5;
						// Credited directly here, so showOpened passes 0 to onOpened and the
						// subclass handler adds nothing more.
						PlayerCashPoint.inst.cash += cash;
						showOpened(0);
						return;
					}
				}
			}

			showOpened(cash);
		}

		void showOpened(float openCash){
			hongbao.obj.touchable = true;
			
			txtAmount.text = string.Format("{0:F2}[size=30]元[/size]", cash);
			ctrlOpened.selectedIndex = 1;
			// The shortfall tip is shown only for packets without an opened-button effect whose
			// opened amount is above 0.
			txtTipNeed.visible = (String.IsNullOrEmpty(uiBtnOpened) && openCash > 0);

			onOpened?.Invoke(openCash);
			tipNeed.Refresh();

			// The follow-up window takes over cbOnClose, and this window closes without calling
			// it.
			new HongbaoCashOpenedWin(cash, null, cbOnClose);
			Close();
		}

		void doClose(){
			// hongbao is null when the window closes before its UI was built.
			cbOnClose?.Invoke(hongbao != null && hongbao.isOpened);
			Close();
		}

		void onAdPlayed(bool isFinished){
			if(isFinished){
				Open();
			}else{
				new TipFloatWin(GameStrings.Get("noAdVideo"));
			}
		}

		/// <summary>
		/// With an ad, opening waits for onAdPlayed to report a finished video.
		/// </summary>
		void onClickOpen(){
			if(ad == null){
				Open();
			}else{
				if(ad.isReady){
					ad.onClickMe();
				}else{
					new TipFloatWin(GameStrings.Get("noAdVideo"));
				}
			}
		}
	}

    /// <summary>
    /// Gold-point version of the packet window: the amount is an int shown with a gold-brick icon,
    /// an optional ad doubles it, and opening hands off to HongbaoAwardGoldWin.
    /// </summary>
    public abstract class HongbaoGoldWin : BaseWindow{
        public GRichTextField txtAmount;
        public GTextField txtTipCashAmount;
        public GTextField txtTipAD;
        public GTextField txtTipNeed;
        public GTextField txtTipMsg;

        protected Callback<bool> cbOnClose;
        protected int amount;
        protected string adName;

        AD_VideoButtion ad;
        Controller ctrlOpened;
        HongbaoBg hongbao;
        
        HongbaoTipNeed tipNeed;

        public HongbaoGoldWin(int amount, string adName, Callback<bool> callbackOnClose = null){
            init(amount, adName, callbackOnClose);
        }

        public HongbaoGoldWin(int amount, string adName, Callback callbackOnClose = null){
            // Overload for callers without the flag: the opened result is dropped and only
            // notification remains.
            init(amount, adName, _=>callbackOnClose?.Invoke());
        }

        public HongbaoGoldWin(int amount, string adName = null){
            init(amount, adName, null);
        }

        void init(int amount, string adName, Callback<bool> cbOnClose){
            this.amount = amount;
            this.adName = adName;
            this.cbOnClose = cbOnClose;

            createUI_TopTop( "HitBall", "HongbaoGoldWinUI", onUIComlete, true, true, true );
        }

        public virtual void onUIComlete(){
            GameCtrl.PlayShortSound( "Sound_inform" );

            tipNeed = AddComp<HongbaoTipNeed>(new HongbaoTipNeed(GetChild(mainView, "tipNeed")));
            hongbao = AddComp<HongbaoBg>(new HongbaoBg(GetChild("bg"), doClose, onClickOpen, "HB_lingqu2"));
            ctrlOpened = comp.GetController("opened");
            ctrlOpened.selectedIndex = 0;

            txtAmount = GetChild("amount").asRichTextField;
            txtTipCashAmount = GetChild("tipCashAmount").asTextField;
            txtTipAD = GetChild("tipAD").asTextField;
            txtTipNeed = GetChild("tipNeed").asTextField;
            txtTipMsg = GetChild("tipMsg").asTextField;
            
			txtTipNeed.text = string.Format("满{0}元才可以提现喔~",Mathf.CeilToInt(tipNeed.cashTixian));
            SetAmount();

            // Points are credited as soon as the UI loads, before the packet is opened.
            PlayerCashPoint.inst.amount += amount;

            if(!String.IsNullOrEmpty(adName)){
				ad = AddComp<AD_VideoButtion>(new AD_VideoButtion(null, adName, onAdPlayed));
				ad.AutoRefresh();
			}
        }

        /// <summary>
		/// 打开红包
		/// </summary>
        public void Open(){
            if(hongbao.isOpened || hongbao.isOpening){
				return;
			}
			hongbao.obj.touchable = false;
            hongbao.Open(doOpened);
        }

        void doOpened(){
            hongbao.obj.touchable = true;
            ctrlOpened.selectedIndex = 1;
            SetAmount();
            // The award window closes itself after 2.5 seconds and then calls doClose, which
            // reports true to the caller.
            new HongbaoAwardGoldWin(amount, doClose);
            
			tipNeed.Refresh();
        }

        void SetAmount(){
            // Puts the gold-brick icon in front of the number and shows the matching cash value
            // from PlayerCashPoint.CashOfAmount.
            txtAmount.text = string.Format("[img]{1}[/img]{0}", amount, HitBallUI.UI_ItemUrl("tb_jinzhuan"));
            txtTipCashAmount.text = String.Format(GameStrings.Get("fmtCashOfPoint"), PlayerCashPoint.CashOfAmount(amount));
        }

        void doClose(){
			cbOnClose?.Invoke(hongbao.isOpened);
            Close();
        }

        /// <summary>
        /// A finished ad credits the amount a second time and doubles the shown amount before
        /// opening, e.g. 100 becomes 200, with 200 credited in total.
        /// </summary>
        void onAdPlayed(bool isFinished){
            if(isFinished){
                PlayerCashPoint.inst.amount += amount;
                amount += amount;
                Open();
            }else{
                new TipFloatWin(GameStrings.Get("noAdVideo"));
            }
        }

        void onClickOpen(){
            if(ad == null){
                Open();
            }else{
                if(ad.isReady){
                    ad.onClickMe();
                }else{
                    new TipFloatWin(GameStrings.Get("noAdVideo"));
                }
            }
        }
	}
}
