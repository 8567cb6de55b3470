/*
 * Shows the seven-day sign-in window and pays out today's diamond reward, either directly or
 * multiplied after a finished video ad. Once the UI loads, the reward amounts are computed from
 * the player's sign-in state, the seven day cells are filled and marked, and a staggered pop-in
 * animation runs one cell at a time. Both claim paths sign in, grant diamonds, count the sign-in
 * task and close. Tweens started by the animation are tracked so Dispose can stop them.
 */
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class SignWin : BaseWindow
    {
        public static bool showed { get; private set; }

        private GComponent[]            days = new GComponent[7];

        private AD_VideoButtion         ad;
        private Controller              ctrlAd;
        private GButton                 btnGet;

        private uint                    reward;
        private uint                    rewardBuyAd;

        public SignWin()
        {
            this.createUI("HitBall", "SignWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            showed = true;
            // Must run before the button and ad titles are set below, because those titles read
            // reward and rewardBuyAd.
            getDiamondsToday();

            this.GetChild("win/btnClose").visible = false;
            // The close button stays hidden until the 1.2 delay has passed.
            doOnce(1.2f, () =>
            {
                this.GetChild("win/btnClose").visible = true;
            });

            this.GetChild("win/btnClose").onClick.Set(Close);
            this.GetChild("btnGet").onClick.Set(onClickGet);

            var player = PlayerSignIn.inst;

            this.btnGet = this.GetChild("btnGet").asButton;
            this.btnGet.title = "x" + reward;
            this.btnGet.onClick.Set(onClickGet);

            this.view.GetController("signedToday").selectedIndex = player.signedToday ?  1 : 0;

            for (int i = 0; i < 7; i++)
            {
                var day = GetChild("day" + i).asCom;
                day.GetController("day").selectedIndex = i;
                // Cells whose index is below signedDayCount show as already claimed.
                day.GetController("got").selectedIndex = i >= player.signedDayCount ? 0 : 1;
                // The border marks the cell being claimed. With signedDayCount 3, it sits on index
                // 3 (day 4) if today is unclaimed, or on index 2 if today was already claimed.
                day.GetChild("border").visible        = player.signedDayCount == (player.signedToday ? i + 1 : i);
                // Config rows are looked up by a 1-based day number.
                day.GetChild("amount").text           = "x" + DataConfig.GetSignIn(i + 1).reward;
                days[i] = day;
            }

            this.ShownAnim();

            this.ctrlAd = this.view.GetController("ad");
            this.ctrlAd.selectedIndex = 0;
            this.ad      = AddComp(new AD_VideoButtion(this.GetChild("btnPlay"), "sign_mfzs", onAdPlayed, onAdReady));
            this.ad.SetTitle("x" + rewardBuyAd);
            // Once today is signed, the ad button is disabled, and onAdReady keeps the ad
            // controller at 0.
            this.ad.SetEnabled(!player.signedToday);

            AddEventListener("GUIDE_SHOW", onGuideShow);
        }

        private void onGuideShow(object o)
        {
            Close();
        }

        private void getDiamondsToday()
        {
            reward      = 0;
            rewardBuyAd = 0;
            var player = PlayerSignIn.inst;
            if (!player.signedToday)
            {
                // Today's row is the day after the last signed one. If today is already signed or
                // no row exists, both rewards stay 0. For example, reward 10 with
                // freeMultiple_video 3 gives rewardBuyAd 30.
                var signIn  = DataConfig.GetSignIn(player.signedDayCount + 1);
                if(signIn != null)
                {
                    reward      = signIn.reward;
                    rewardBuyAd = signIn.reward * signIn.freeMultiple_video;
                }
            }
        }

        private void onClickGet()
        {
            PlayerSignIn.inst.DoSignIn();

            new CongratulationWin(CongratulationItemType.DIAMOND, reward);
            PlayerData.me.AddDiamond(reward);

            PlayerTask.AddAmount("finishSignIn", 1);

            this.Close();
        }

        private void onAdReady(bool isReady)
        {
            if (!isReady) return;

            var player = PlayerSignIn.inst;
            this.ctrlAd.selectedIndex = player.signedToday ? 0 : 1;
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished) return;

            PlayerSignIn.inst.DoSignIn();

            new CongratulationWin(CongratulationItemType.DIAMOND, rewardBuyAd);
            PlayerData.me.AddDiamond(rewardBuyAd);

            PlayerTask.AddAmount("finishSignIn", 1);

            Close();
        }

        private int indexShowing;
        float[] durations = new float[] { 0.2f, 0.07f, 0.05f, 0.05f };
        Vector2[] scales = new Vector2[] { Vector2.one * 1.2f, Vector2.one, Vector2.one * 1.1f, Vector2.one };
        private void ShownAnim(object o = null)
        {
            for (int i = 0; i < days.Length; i++)
            {
                days[i].SetPivot(0.5f, 0.5f);
                // Cells start at zero scale around their centre so the staggered animation can
                // grow them in.
                days[i].scale = Vector2.zero;
            }

            // After a 0.1 delay, startAinimScale runs on a 0.1 loop and starts one cell per tick.
            doOnce(0.1f, x =>
            {
                doLoop(0.1f, startAinimScale);
            });
        }

        private void startAinimScale(object o)
        {
            // Once all seven cells have started, the repeating timer is removed.
            if (indexShowing >= days.Length) {
                clearTimer(startAinimScale);
                return;
            }

            var day = days[indexShowing];
            indexShowing++;
            doShowAinimScale(day, 0);
        }

        List<GTweener> tweeners = new List<GTweener>();
        void doShowAinimScale(GComponent day, int index)
        {
            // Each cell steps through scales 1.2, 1, 1.1 and 1 with durations 0.2, 0.07, 0.05 and
            // 0.05. Each step starts the next one from its completion callback, and the chain ends
            // after index 3.
            if (index < 0 || index >= scales.Length) return;

            GTweener tweener = day.TweenScale(scales[index], durations[index])
                .SetEase(EaseType.Linear)
                .OnComplete(tw =>
                {
                    // Finished tweens leave the list, so it holds only live ones for
                    // killAllTweeners.
                    tweeners.Remove(tw);
                    doShowAinimScale(day, index + 1);
                });
            tweeners.Add(tweener);
        }
        
        public override void Dispose()
        {
            // The chained tweens are stopped first so their completion callbacks cannot start
            // further steps on cells that are being disposed.
            killAllTweeners();
            base.Dispose();
        }
        
        private void killAllTweeners()
        {
            foreach (var tw in tweeners)
            {
                tw.Kill(false);
            }
            tweeners.Clear();
        }
    }
}
