/*
 * Plays a sound and shows the given PlayerLvCheng entry's icon and name, closing on OK.
 */
namespace HitBall
{
	public class NewLvChengWin : BaseWindow
	{
		PlayerLvCheng.Info info;

		public NewLvChengWin(PlayerLvCheng.Info info)
		{
			this.info = info;
			createUI("HitBall", "NewLvChengWinUI", onUIComlete, true);
		}

		public void onUIComlete()
		{
			GameCtrl.PlayShortSound("Sound_inform");

			GetChild("btnOK").onClick.Set(Close);

			GetChild("show").asLabel.icon = HitBallUI.UI_ItemUrl(info.lvCheng.icon);
			GetChild("name").text = info.lvCheng.name;
		}
	}
}
