/*
 * Offers a free ammo type, picked by id, in exchange for watching a rewarded video ad. The close
 * button, an ad that is not ready and a finished ad all lead to onClose, which fires the callback
 * and then closes immediately.
 */
using FairyGUI;
using RS;

namespace HitBall
{
	public class FreeAmmoWin : BaseWindow
	{
        AD_VideoButtion ad = null;
		int id = 0;
		Callback callback = null;

		public FreeAmmoWin(int id, Callback callback)
        {
			this.id = id;
			this.callback = callback;
			createUI("HitBall", "FreeAmmoWinUI", new Callback(onUIComlete), true, true, true, null, null, false, false);
        }

		public void onUIComlete()
		{
            GameCtrl.PlayShortSound("Sound_inform");

			GetChild("win/btnClose").onClick.Set(onClose);
			var info = PlayerPaoDan.inst.GetInfo(id);
			GetChild("icon").asLoader.url = HitBallUI.UI_ItemUrl(info.paoDan.icon);
			// The text is set only for "cn" and "en", and English shows the ammo name instead of
			// its description.
			if (Languages.currLang == "cn")
			{
                GetChild("desc").text = info.paoDan.desc;
            }
			else if(Languages.currLang == "en"){
                GetChild("desc").text = info.paoDan.name;
            }
            ad = this.AddComp(new AD_VideoButtion(GetChild("btnPlay"), "box_mfzs", onAdPlayed, onAdReady));
		}

		void onClose()
		{
            callback?.Invoke();
            CloseImmediate();
        }

        void onAdReady(bool isReady)
        {
			if (!isReady)
			{
                onClose();
            }
        }

		void onAdPlayed(bool isFinished)
		{
			if (!isFinished)
            {
                return;
            }
			// Ids outside 1..DataConfig.AMMO_COUNT grant nothing, but the window still closes.
			if (id > 0 && id <= DataConfig.AMMO_COUNT) PlayerPaoDan.inst.usingPaoDanId_AD = id;
			onClose();
		}
    }
}
