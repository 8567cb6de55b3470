/*
 * Offers a free PlayerLvCheng entry, picked by id, for watching a rewarded video ad. Every way out
 * goes through onClose, which runs the callback before CloseImmediate.
 */
using FairyGUI;
using RS;

namespace HitBall
{
    public class FreeLvChengWin : BaseWindow
    {
        AD_VideoButtion ad = null;
        int id = 0;
        Callback callback = null;

        public FreeLvChengWin(int id, Callback callback)
        {
            this.id = id;
            this.callback = callback;
            createUI("HitBall", "FreeLvChengWinUI", new Callback(onUIComlete), true, true, true, null, null, false, false);
        }

        public void onUIComlete()
        {
            GameCtrl.PlayShortSound("Sound_inform");
            
            GetChild("win/btnClose").onClick.Set(onClose);
            var info = PlayerLvCheng.inst.GetInfo(id);
            GetChild("show").asLabel.icon = HitBallUI.UI_ItemUrl(info.lvCheng.icon);
            // Only English replaces the description text, using the entry's name. Other languages
            // leave the text as it is.
            if(Languages.currLang == "en"){
                GetChild("desc").text = info.lvCheng.name;
            }
            ad = this.AddComp(new AD_VideoButtion(GetChild("btnPlay"), "home_mfzs", onAdPlayed, onAdReady));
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
            // A finished ad with an id in 1..DataConfig.AMMO_COUNT sets the ad-granted id and
            // turns off random selection. The window closes either way.
            if (id > 0 && id <= DataConfig.AMMO_COUNT)
            {
                PlayerLvCheng.inst.usingId_AD = id;
                PlayerLvCheng.inst.isRandom = false;
            }
            onClose();
        }
    }
}
