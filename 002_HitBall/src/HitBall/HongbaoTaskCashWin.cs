/*
 * Task cash packet with no ad and no onOpened handler; it opens itself one second after its UI
 * loads.
 */
namespace HitBall
{
	public class HongbaoTaskCashWin : HongbaoCashWin{
		public static void Show(float cash){
			if(GameCtrl.isOverSeaVersion){
				new HwHongbaoTaskCashWin( cash );
				return;
			}
            new HongbaoTaskCashWin( cash );
		}

		public HongbaoTaskCashWin(float cash) : base(cash){
		}

		public override void onUIComlete(){
			base.onUIComlete();

			txtTipAD.text = "";
			txtTipMsg.text = "完成任务可获得红包";

			doOnce(1, Open);
		}
	}
}
