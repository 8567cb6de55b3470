/*
 * Cash packet for clearing a normal stage: Show picks the overseas window or
 * HongbaoStageNormalWin2. This window is gated by a rewarded ad and credits the opened amount
 * through AddCashByNormalMode.
 */
namespace HitBall
{
	/// <summary>
	/// 一般通关 - 领取现金红包窗口
	/// </summary>
	public class HongbaoStageNormalWin : HongbaoCashWin{
		public static void Show( float cash, Callback<bool> onClose ){
			if(GameCtrl.isOverSeaVersion){
				new HwHongbaoStageNormalWin( cash, onClose );
				return;
			}
            new HongbaoStageNormalWin2( cash, onClose );
		}
		public HongbaoStageNormalWin( float cash, Callback<bool> onClose ) : base(cash, "js_new" ,onClose){
		}
		
        public override void onUIComlete(){
			base.onUIComlete();
			onOpened = _cash=>{
				PlayerCashPoint.inst.AddCashByNormalMode(_cash);
			};

			txtTipMsg.text = "通关可获得红包";
		}
	}
}
