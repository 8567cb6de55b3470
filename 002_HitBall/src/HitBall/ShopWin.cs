/*
 * Builds the shop window with its tanks, items and pay-shop parts and restores the last tab
 * selected from GameData; every tab change is saved there. The pay tab, index 2, is forced when
 * testing or payments are ready. Otherwise the noPay state is set.
 */
using System.Runtime.CompilerServices;
using FairyGUI;

namespace HitBall
{
	public class ShopWin : BaseWindow
	{
		private FairyGUI.Controller opt;
		private FairyGUI.Controller noPay;
		public ShopWin ()
		{
			createUI ("HitBall", "ShopWinUI", this.onUIComlete, true, true, true, null, null, false, false);
		}

		public void onUIComlete ()
		{
			GetChild (mainView, "btnBack").onClick.Set (Close);

			AddComp<ShopTanks> (new ShopTanks (GetChild ("tanks")));
			AddComp<ShopItems> (new ShopItems (GetChild ("items")));
			AddComp<ShopPays> (new ShopPays (GetChild ("shop")));

			noPay = comp.GetController ("noPay");
			opt = comp.GetController ("opt");
			opt.selectedIndex = GameData.GetInt ("ShopWin_opt", 0);
			opt.onChanged.Set(()=>{
				GameData.SetInt ("ShopWin_opt", opt.selectedIndex);
			});

			// This overrides the restored tab, so the pay tab always opens first when payments are
			// available.
			if (GameCtrl.isTestEnabled || PayUtils.IsPayReady ()) {
				opt.selectedIndex = 2;
				noPay.selectedIndex = 0;
			} else {
				noPay.selectedIndex = 1;
			}
		}
	}
}
