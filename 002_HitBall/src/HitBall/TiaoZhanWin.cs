/*
 * Shows the challenge-mode entry window: progress, remaining daily attempts and a countdown until
 * the next attempt can start. Starting by the button or by a finished ad records the attempt and
 * enters a battle on a randomly chosen chapter from the player's list. refresh reschedules itself
 * each second until no attempts remain.
 */
using FairyGUI;
using System;

namespace HitBall
{
    public class TiaoZhanWin : BaseWindow
    {
        private AD_VideoButtion ad;

        int times;
        Controller ctrlAd;
        GButton btnStart;
        GTextField resetTime;
        GTextField progress;

        public TiaoZhanWin()
        {
            this.createUI("HitBall", "TiaoZhanWinUI", onUIComlete);
        }
        
        public void onUIComlete()
        {
            this.GetChild("win/btnClose").onClick.Set(Close);
            this.GetChild("ads/ad0").visible = false;
            btnStart = this.GetChild("btnStart").asButton;
            resetTime = this.GetChild("resetTime").asTextField;
            progress = this.GetChild("progress").asTextField;
            btnStart.onClick.Set(onClickStart);

            this.ctrlAd = this.view.GetController("ad");
            this.ctrlAd.selectedIndex = 0;

            // init must run first because it sets times, which decides whether the ad button is
            // created at all.
            init();

            if(times > 0)
                this.ad = AddComp(new AD_VideoButtion(this.GetChild("btnPlay"), "double_speed_mfzs", onAdPlayed, onAdReady));
        }
        
        private void init()
        {
            progress.text = string.Format(GameStrings.Get("fmtTiaoZhanProgress"), PlayerModeTiaoZhan.inst.chapterScore, PlayerModeTiaoZhan.CHAPTER_COUNT);
            refresh();
        }

        private void onClickStart()
        {
            PlayerModeTiaoZhan.inst.DoTiaoZhanStart();
            gotoTiaoZhan();
        }

        void gotoTiaoZhan()
        {
            this.CloseImmediate();

            var list = PlayerLvCheng.inst.infos;
            // The window closes immediately before the battle scene is entered. The chapter comes
            // from a uniformly random index over PlayerLvCheng infos.
            MainUI.inst.startGames.goBattleScene(list[UnityEngine.Random.Range(0, list.Count)].id, BattleCtrl.MODE_TIAOZHAN);
        }

        private void onAdReady(bool isReady)
        {
            if (!isReady) return;

            // The ad option is offered only while the start button is disabled.
            this.ctrlAd.selectedIndex = btnStart.enabled ? 0 : 1;
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished) return;
            
            PlayerModeTiaoZhan.inst.DoTiaoZhanStart();

            gotoTiaoZhan();
        }

        void refresh(object o =null)
        {
            times = PlayerModeTiaoZhan.inst.GetTimesInfo(out var useTime);
            btnStart.enabled = times > 0 && useTime.TotalSeconds <= 0;
            // With no attempts left, the message is shown and no further refresh is scheduled,
            // which ends the tick loop.
            if (times <= 0)
            {
                this.resetTime.text = GameStrings.Get("finishedChancesToday");
                return;
            }

            // On the first call from init, ad is still null, so the ad controller stays at 0.
            this.ctrlAd.selectedIndex = (ad == null || !ad.isReady || btnStart.enabled) ? 0 : 1;
            
            // A remaining wait of 1 h 5 min 9 s is formatted as 1:05:09. Hours is the TimeSpan's
            // hour component, so whole days are not shown.
            resetTime.text = (useTime.TotalSeconds <= 0) ? "" :
                string.Format(GameStrings.Get("fmtTiaoZhanResetTime"), useTime.Hours + ":" + useTime.Minutes.ToString("00") + ":" + useTime.Seconds.ToString("00"));
            
            doOnce(1, refresh);
        }
    }
}
