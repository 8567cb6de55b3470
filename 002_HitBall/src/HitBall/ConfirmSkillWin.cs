/*
 * Asks yes or no with the game frozen. Time scale goes to 0 once the UI is built. Either button
 * restores it to 1, closes the window and then calls its handler, which may be null.
 */
namespace HitBall
{
	public class ConfirmSkillWin : BaseWindow
	{
		Callback onYes;
		Callback onNo;

		public ConfirmSkillWin(Callback onYes, Callback onNo = null)
		{
			this.onYes = onYes;
			this.onNo = onNo;
			createUI("HitBall", "ConfirmSkillWinUI", onUIComlete, true, false, true);
		}

		public void onUIComlete()
		{
			GetChild("btnYes").onClick.Set(() =>
			{
				doClose(onYes);
			});

			GetChild("btnNo").onClick.Set(() =>
			{
				doClose(onNo);
			});

			UnityEngine.Time.timeScale = 0;
		}

		void doClose(Callback handler)
		{
			UnityEngine.Time.timeScale = 1;
			Close();
			if (handler != null) handler();
		}
	}
}
