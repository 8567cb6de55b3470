/*
 * Shows a native ad in one of two slots, "ad0" or "ad1", chosen by GameCtrl.isOverSeaVersion, and
 * hides the other slot. ShowAD places the ad over the chosen slot's "area" child in GRoot
 * coordinates. It is skipped when ads are removed or an upper window is showing.
 */
using FairyGUI;

namespace HitBall
{
	public class AD_YuanSheng : BaseComponent
	{
		GComponent ad;

		string adName = "";

		public AD_YuanSheng(GObject obj, string adName, bool showAdImmediate = true) : base(obj)
		{
			if (string.IsNullOrEmpty(adName))
				adName = "";
			this.adName = adName;

			GComponent ad0 = GetChild("ad0").asCom;
			GComponent ad1 = GetChild("ad1").asCom;
			ad0.visible = !GameCtrl.isOverSeaVersion;
			ad1.visible = GameCtrl.isOverSeaVersion;
			ad = GameCtrl.isOverSeaVersion ? ad1 : ad0;

			if (showAdImmediate)
				ShowAD();
		}

		public void ShowAD()
		{
			if (GameCtrl.isRemoveAD) return;

			if (!GameCtrl.isShowingLayerUpperWindow)
			{
				GObject obj = ad.GetChild("area");
				var pos = GRoot.inst.GlobalToLocal(obj.parent.LocalToGlobal(obj.xy));
				ADUtils.NativeADAdapter(adName, (int)obj.width, (int)obj.height, (int)pos.x, (int)pos.y, (int)GRoot.inst.width, (int)GRoot.inst.height);
			}
		}

		public void CloseAD()
		{
			ADUtils.CloseAd(adName);
		}
	}
}
