/*
 * Shows the new-player cash packet for PlayerCashPoint.INIT_CASH, or the overseas window when
 * GameCtrl.isOverSeaVersion is set; it needs no ad and opens itself two seconds after loading.
 */
namespace HitBall
{
	/// <summary>
	/// 新人现金红包领取窗口
	/// </summary>
	public class HongbaoInitWin : HongbaoCashWin{

		public static void Show( Callback<bool> callback ){
			if(GameCtrl.isOverSeaVersion){
				new HwHongbaoInitWin( callback );
				return;
			}
            new HongbaoInitWin( callback );
		}

		public HongbaoInitWin( Callback<bool> callback ) : base(PlayerCashPoint.INIT_CASH, null, callback){
		}

		public override void onUIComlete(){
			base.onUIComlete();

			txtAmount.text = "新人红包";
			txtTipAD.text = "";
			txtTipMsg.text = "";

			doOnce(2, Open);
		}
	}
}
