/*
 * Wraps a named ad: showing it is skipped when ads are removed or while the guide layer is
 * showing, and closing is always passed on to ADUtils.
 */
namespace HitBall
{
	public class AD_Banner : BaseComponent
	{
		string adName;

		public AD_Banner(string adName, bool showAdImmediate = true)
		{
			if (string.IsNullOrEmpty(adName))
				adName = "";

			this.adName = adName;

			if (showAdImmediate)
				ShowAD();
		}

		public void ShowAD()
		{
			if (GameCtrl.isRemoveAD) return;

			if (!GameCtrl.isShowingLayerGuide)
				ADUtils.OpenAd(adName);
		}

		public void CloseAD()
		{
			ADUtils.CloseAd(adName);
		}
	}
}
