/*
 * Gold-brick packet window for tasks, gated by the named rewarded ad.
 */
namespace HitBall
{
	public class HongbaoLabTaskWin : HongbaoGoldWin{
		public HongbaoLabTaskWin( int amount) : base(amount, "boat_mfzs"){
		
		}
		public override void onUIComlete(){
			base.onUIComlete();

			txtTipMsg.text = "完成任务可获得红包";
		}
	}
}
