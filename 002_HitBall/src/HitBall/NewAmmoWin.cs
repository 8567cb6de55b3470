/*
 * Announces a shell that can now be unlocked. After the UI loads it shows the shell's icon and
 * name; OK only closes, while Go closes and opens TanksWin with the same shell info.
 */
using UnityEngine;

using FairyGUI;

namespace HitBall
{
	public class NewAmmoWin : BaseWindow
	{
		PlayerPaoDan.Info info;

		public NewAmmoWin(PlayerPaoDan.Info info)
		{
			this.info = info;
			createUI("HitBall", "NewAmmoWinUI", onUIComlete);
		}

		public void onUIComlete()
		{
			GameCtrl.PlayShortSound("Sound_inform");

			GetChild("btnOK").onClick.Set(Close);
			GetChild("btnGo").onClick.Set(onClickGo);

			GetChild("icon").asLoader.url = HitBallUI.UI_ItemUrl(info.paoDan.icon);
			GetChild("name").text = info.paoDan.name;
		}

		private void onClickGo()
		{
			Close();

			new TanksWin(info);
		}
	}
}
