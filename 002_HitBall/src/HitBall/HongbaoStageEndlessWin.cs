/*
 * Cash packet for clearing an endless-mode stage, gated by a rewarded ad and using HB_next as the
 * opened-button effect. The opened amount goes to AddCashByEndlessMode, and two effect prefabs are
 * requested after loading without being placed.
 */
using UnityEngine;
using FairyGUI;

namespace HitBall
{
	/// <summary>
	/// 无尽模式通关 - 现金红包窗口
	/// </summary>
	public class HongbaoStageEndlessWin : HongbaoCashWin{
		public static void Show( float cash, Callback<bool> callback ){
			if(GameCtrl.isOverSeaVersion){
				new HwHongbaoStageEndlessWin( cash, callback );
				return;
			}
            new HongbaoStageEndlessWin( cash, callback );
		}
		public HongbaoStageEndlessWin( float cash, Callback<bool> callback ) : base(cash, "level_continue" ,callback, "HB_next"){
		}

		public override void onUIComlete(){
			base.onUIComlete();
			onOpened = _cash=>{
				PlayerCashPoint.inst.AddCashByEndlessMode(_cash);
			};

			txtTipMsg.text = "通关可获得红包";

			GameCtrl.inst.GetEffectPrefab( "HB_kai_next", null );
			GameCtrl.inst.GetEffectPrefab( "HB_next", null );
		}
	}
}
