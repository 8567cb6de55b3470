/*
 * Places a native ad over this component's own object. ShowAD maps the object's parent-local
 * position through global space into GRoot space, so a nested object still lines up, and passes
 * that position, the object size and the root size, truncated to int. obj.parent must be set.
 */
using FairyGUI;

namespace HitBall
{
	public class AD_LoadMsg : BaseComponent
	{
		string adName = "load_msg";

		public AD_LoadMsg(GObject obj, bool showAdImmediate = true, string adName = "load_msg") : base(obj)
		{
			this.adName = adName;
			if (showAdImmediate)
				ShowAD();
		}

		public void ShowAD()
		{
			if (GameCtrl.isRemoveAD) return;

			GObject obj = this.obj;
			var pos = GRoot.inst.GlobalToLocal(obj.parent.LocalToGlobal(obj.xy));
			ADUtils.NativeADAdapter(adName, (int)obj.width, (int)obj.height, (int)pos.x, (int)pos.y, (int)GRoot.inst.width, (int)GRoot.inst.height);
		}

		public void CloseAD()
		{
			ADUtils.CloseAd(adName);
		}
	}
}
