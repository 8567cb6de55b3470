/*
 * Wires the start panel's three buttons. Endless play and normal play both pick a scene and hand
 * off to the battle scene, while the challenge button opens its window only once the user level
 * allows it. Both play paths choose the scene the same way: the larger of the two in-use ids, or a
 * random unlocked one when random is set. goBattleScene then closes the main UI, stores the battle
 * mode and switches scenes. Normal play first goes through the free-trial check, which may show an
 * offer window before continuing, and a looping timer keeps the challenge button current.
 */
using UnityEngine;
using FairyGUI;
using System;

namespace HitBall
{
    public class MainUI_BtnStartGame : BaseComponent
    {
        public GButton btnEndless { get; protected set; }
        public GButton btnTZ { get; protected set; }
        public GButton btnStart { get; protected set; }
        public MainUI_BtnStartGame(GObject obj) : base(obj)
        {
            SetVisible(false);
            btnEndless = GetChild("btnEndless").asButton;
            btnTZ = GetChild("btnTZ").asButton;
            btnStart = GetChild("btnStart").asButton;

            btnEndless.title = string.Format(GameStrings.Get("fmtTitleBtnEndless"), PlayerModeEndless.inst.chapterScore);
            btnEndless.onClick.Set(onClickEndless);

            btnTZ.onClick.Set(onClickTZ);

            // Shows the chapter to play next, one past the finished count, so a player with 0
            // finished chapters sees 1.
            btnStart.title=string.Format(GameStrings.Get("fmtLevelBtnStart"), PlayerData.me.finishChapter + 1);
            btnStart.onClick.Set(onClickStart);

            showButtonsOnLevelUp();

            // Hands refresh to doLoopBegin with an interval of 1 so the challenge count and
            // recovery countdown keep updating.
            doLoopBegin(1, refresh);
        }

        public void showButtonsOnLevelUp()
        {
        }
        public virtual void onClickEndless()
        {
            startEndless();
        }
        public void onClickTZ()
        {

            FuncUtils.CheckIsOpenByUserLevel(PlayerModeTiaoZhan.NEED_USER_LEVEL,()=>{
                new TiaoZhanWin();
            });
        }
        protected void startEndless()
        {
            EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);
            // Takes the larger in-use id, e.g. usingId 3 and usingId_AD 0 give scene 3; with
            // random set but an empty unlock list, that value is kept.
            var sceneId = Mathf.Max(PlayerLvCheng.inst.usingId, PlayerLvCheng.inst.usingId_AD);
            if (PlayerLvCheng.inst.isRandom)
            {
                var list = PlayerLvCheng.inst.GetAllUnlock();
                if (list.Count > 0)
                    sceneId = list[UnityEngine.Random.Range(0, list.Count)];
            }
            PlayerModeEndless.inst.DoModeStart();
            goBattleScene(sceneId, BattleCtrl.MODE_ENDLESS);
        }
        
        public void onClickStart()
        {
            EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);

            // The scene is chosen inside the callback, so it runs only when CheckTrial calls it,
            // either directly or through an offer window it opened.
            MainUI_FreeTrial.CheckTrial(() =>
            {
                var sceneId = Mathf.Max(PlayerLvCheng.inst.usingId, PlayerLvCheng.inst.usingId_AD);
                if (PlayerLvCheng.inst.isRandom)
                {
                    var list = PlayerLvCheng.inst.GetAllUnlock();
                    if (list.Count > 0)
                        sceneId = list[UnityEngine.Random.Range(0, list.Count)];
                }
                goBattleScene(sceneId, BattleCtrl.MODE_NORMAL);
            });
        }
        public void goBattleScene(int sceneId, int battleMode)
        {
            MainUI.Close();
            // The mode is stored before GoBattleScene so it is already set when the scene switch
            // begins.
            BattleCtrl.mode = battleMode;
            GameCtrl.GoBattleScene(sceneId);
        }
        void refresh(object o=null)
        {
            TimeSpan recoverTime;
            var times=PlayerModeTiaoZhan.inst.GetTimesInfo(out recoverTime);
            // The button is usable only while challenge times remain.
            btnTZ.enabled = times > 0;
            // While recovery is counting down the title shows it as H:MM:SS, e.g. 1 hour 5 minutes
            // 7 seconds becomes 1:05:07, and TimeSpan.Hours leaves out whole days; otherwise it
            // shows remaining and daily maximum times.
            if (recoverTime.TotalSeconds > 0)
                btnTZ.title = string.Format("{0}:{1:00}:{2:00}", recoverTime.Hours, recoverTime.Minutes, recoverTime.Seconds);
            else
                btnTZ.title = string.Format(GameStrings.Get("fmtTitleBtnTiaoZhan"), times, PlayerModeTiaoZhan.TIMES_MAX_PER_DAY);
        }
    }
}
