/*
 * Opens the lottery help window, which its close button shuts.
 */
namespace HitBall
{
	public class ChouJiangHelpWin : BaseWindow
	{
		public ChouJiangHelpWin()
		{
			createUI("HitBall", "ChouJiangHelpWinUI", onUIComlete, true);
		}

		public void onUIComlete()
		{
			GetChild("win/btnClose").onClick.Set(Close);
		}
	}
}
