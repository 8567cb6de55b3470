/*
 * Cash packet for a new endless-mode record, gated by a rewarded ad. Show picks the overseas
 * variant when GameCtrl.isOverSeaVersion is set, and the opened amount goes to
 * AddCashByEndlessModeResult.
 */
using UnityEngine;
using FairyGUI;

namespace HitBall
{
	/// <summary>
	/// 达到新纪录 - 现金红包窗口
	/// </summary>
	public class HongbaoStageEndlessResultWin : HongbaoCashWin{
		public static void Show( float cash, Callback<bool> onClose){
			if(GameCtrl.isOverSeaVersion){
				new HwHongbaoStageEndlessResultWin( cash, onClose);
				return;
			}
            new HongbaoStageEndlessResultWin( cash, onClose );
		}
		public HongbaoStageEndlessResultWin( float cash, Callback<bool> onClose) : base(cash, "award_video" ,onClose){
		}

		public override void onUIComlete(){
			base.onUIComlete();
			onOpened = _cash=>{
				PlayerCashPoint.inst.AddCashByEndlessModeResult(_cash);
			};

			txtTipMsg.text = "达到新纪录可获得红包";
		}
	}
}
