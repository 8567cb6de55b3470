/*
 * Cash packet for unlocking a tank: it needs no ad, opens itself two seconds after loading, and
 * passes the opened amount to PlayerCashPoint.AddCashByUnlockTank.
 */
namespace HitBall
{
	/// <summary>
	/// 解锁新坦克领红包
	/// </summary>
	public class HongbaoUnlockTankFreeWin : HongbaoCashWin{
		public static void Show(float cash, Callback<bool> onClose = null){
            if(GameCtrl.isOverSeaVersion){
				new HwHongbaoUnlockTankFreeWin( cash, onClose );
				return;
			}
            new HongbaoUnlockTankFreeWin( cash, onClose );
		}

		public HongbaoUnlockTankFreeWin(float cash, Callback<bool> onClose = null): base(cash, null, onClose){
		}

		public override void onUIComlete(){
			base.onUIComlete();
			onOpened = _cash=>{
				PlayerCashPoint.inst.AddCashByUnlockTank(_cash);
			};

			txtTipAD.text = "";
			txtTipMsg.text = "合成新坦克可获得红包";

			doOnce(2, Open);
		}
	}
}
