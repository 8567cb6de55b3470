/*
 * Level-up cash packet: Show picks the overseas window or HongbaoNewLevelWin2. Once this window
 * opens, the opened amount is added straight to PlayerCashPoint.inst.cash.
 */
namespace HitBall
{
	/// <summary>
	/// 升级领红包
	/// </summary>
	public class HongbaoNewLevelWin : HongbaoCashWin{
		public static void Show(float cash, Callback<bool> onClose = null){
			if(GameCtrl.isOverSeaVersion){
				new HwHongbaoNewLevelWin( cash, onClose );
				return;
			}
            new HongbaoNewLevelWin2( cash, onClose );
		}

		public HongbaoNewLevelWin(float cash, Callback<bool> onClose = null): base(cash, "double_goal_mfzs", onClose){
		}

		public override void onUIComlete(){
			base.onUIComlete();
			onOpened = _cash=>{
				PlayerCashPoint.inst.cash += _cash;
			};

			txtTipMsg.text = "升级等级可获得红包";
		}
	}
}
