namespace HitBall
{
    using UnityEngine;
    using FairyGUI;
    
    public class TankUpFreeWin : BaseWindow
    {
        private Callback<int> callback = null;
        private GButton btnOK;

        private AD_LoadMsg adYuans;
        Controller ctrlAd;
        Controller ctrlState;
        private AD_VideoButtion ad;
        private AD_VideoButtion adDiam;

        int tankId1;
        int tankId2;
        uint priceDiamond;

        public TankUpFreeWin(int tankId1,int tankId2, uint priceDiamond, Callback<int> callback = null)
        {
            this.tankId1 = tankId1;
            this.tankId2 = tankId2;
            this.priceDiamond = priceDiamond;
            this.callback = callback;
            this.createUI("HitBall", "TankUpFreeWinUI", onUIComlete);
        }
        
        public void onUIComlete()
        {
#if UNITY_ANDROID
            GameCtrl.PlayShortSound("Sound_inform");
#endif
            this.GetChild("win/btnClose").onClick.Set(onClickClose);

            var dot1 = DataConfig.GetTank(this.tankId1);
            var dot2 = DataConfig.GetTank(this.tankId2);
            if (dot1 == null || dot2 == null)
            {
                Close();
                return;
            }

            this.GetChild("tank1").asLoader.url = HitBallUI.UI_ItemUrl(dot1.icon);
            this.GetChild("tank2").asLoader.url = HitBallUI.UI_ItemUrl(dot2.icon);
            this.GetChild("level1").text = dot1.name;
            this.GetChild("level2").text = dot2.name;

            this.btnOK = this.GetChild("btnOK").asButton;
            btnOK.title = LargeNum.ToShortString(priceDiamond);
            btnOK.onClick.Set(onClickBuy);
            
            this.ctrlState = this.view.GetController("state");
            GObject btnPlay;
            if (priceDiamond > 10)
            {
                this.ctrlState.selectedIndex = 2;
                btnPlay = this.GetChild("btnPlayGetDiam");
                btnPlay.text = "x5";
            }
            else
            {
                this.ctrlState.selectedIndex = 1;
                btnPlay = this.GetChild("btnPlay");
            }

            this.ctrlAd = this.view.GetController("ad");
            this.ctrlAd.selectedIndex = 0;
            this.ad      = AddComp(new AD_VideoButtion(btnPlay, "level_up_mfzs", onAdPlayed, onAdReady));
            
            this.checkEnabled();
            AddEventListener("PLAYER_INFO_UPDATED", checkEnabled);
            
            this.adYuans = this.AddComp(
                new AD_LoadMsg(this.GetChild(this.mainView, "ad")
                , true, "load_msg"));
        }

        private void onClose()
        {
            this.adYuans?.CloseAD();
            this.Close();
        }

        private void onClickClose()
        {
            this.callback?.Invoke(this.tankId1);
            this.onClose();
        }

        void checkEnabled(object _data = null)
        {
            this.GetChild("btnOK").enabled = !PlayerData.me.diamond.LitterThan(this.priceDiamond);
        }

        private void onClickBuy()
        {
            PlayerData.me.DelDiamond(this.priceDiamond);
            this.callback?.Invoke(this.tankId2);
            this.onClose();
        }

        private void onAdReady(bool isReady)
        {
            if (!isReady) return;

            this.ctrlAd.selectedIndex = 1;
            if (ctrlState.selectedIndex == 1 && priceDiamond < 5) ctrlState.selectedIndex = 0;
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished) return;

            if (ctrlState.selectedIndex == 2)
            {
                PlayerData.me.AddDiamond(5);
            }
            else
            {
                this.callback?.Invoke(this.tankId2);
            }
            
            onClose();
        }
    }
}
