/*
 * Shows the named ad with game sound muted. ShowAD mutes then opens and CloseAD closes then
 * unmutes, so the two must be paired. When ads are removed nothing is muted, but CloseAD still
 * unmutes.
 */
namespace HitBall
{
	public class AD_Plaque : BaseComponent
	{
		string adName;

		public AD_Plaque(string adName, bool showAdImmediate = true)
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

			ADUtils.SoundMute(true);
			ADUtils.OpenAd(adName);
		}

		public void CloseAD()
		{
			ADUtils.CloseAd(adName);
			ADUtils.SoundMute(false);
		}
	}
}
