/*
 * Pauses the game behind a window with the "pause" ad. Time scale goes to 0 when the UI is built.
 * Both buttons close the ad, restore time scale 1 and close the window; Back then runs the owner's
 * onBack.
 */
using FairyGUI;

namespace HitBall
{
	public class PauseWin : BaseWindow
	{
		Callback onBack;

		AD_Plaque adPlaque;

		public PauseWin(Callback onBack)
		{
			this.onBack = onBack;
			createUI("HitBall", "PauseWinUI", onUIComlete, true, false, true);
		}

		public void onUIComlete()
		{
			GetChild("btnResume").onClick.Set(onClickResume);
			GetChild("btnBack").onClick.Set(onClickBack);

			UnityEngine.Time.timeScale = 0;

			adPlaque = AddComp(new AD_Plaque("pause"));
		}

		void closeAD(object o = null)
		{
			if (adPlaque != null) adPlaque.CloseAD();
			// Nulled so that a second call does nothing.
			adPlaque = null;
		}

		void onClickBack()
		{
			closeAD();
			UnityEngine.Time.timeScale = 1;
			Close();
			if (onBack != null) onBack();
        }

		void onClickResume()
		{
			closeAD();
			UnityEngine.Time.timeScale = 1;
			Close();
		}
	}
}
