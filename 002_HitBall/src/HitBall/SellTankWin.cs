/*
 * Asks the player to confirm selling the tank at a plane slot, showing its icon and level. OK and
 * Cancel each close the window and pass true or false to the sell callback.
 */
using UnityEngine;
using FairyGUI;

namespace HitBall
{
	public class SellTankWin : BaseWindow
	{
		int planeId;
		Callback<bool> sell;

		public SellTankWin(int planeId, Callback<bool> sell)
		{
			this.planeId = planeId;
			this.sell = sell;
			createUI("HitBall", "SellTankWinUI", onUIComlete);
		}

		public void onUIComlete()
		{
			GameCtrl.PlayShortSound("Sound_inform");

			GetChild("btnOK").onClick.Set(() => { Close(); sell(true); });
			GetChild("btnCancel").onClick.Set(() => { Close(); sell(false); });

			PlayerTank tank = PlayerData.me.GetTankByPlaneId(planeId);

			// With no tank at the slot, the window closes without calling sell.
			if(tank.tank  == null)
			{
				Close();
				return;
			}

			GetChild("tank").asLoader.url = HitBallUI.UI_ItemUrl(tank.tank.icon);
			// The level text is built from the tank's id.
			GetChild("level").text = "Lv." + tank.tank.id;
		}
	}
}
