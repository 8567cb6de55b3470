/*
 * Runs a 5-second countdown ring that ticks every 0.04 s. When the countdown runs out, or when
 * btnGo is tapped, the window closes and the pass callback runs. Tapping the video ad button
 * pauses the countdown. A finished video calls BattleCtrl.inst.FuHuo, and an unfinished one
 * resumes the countdown from where it stopped.
 */
using UnityEngine;
using FairyGUI;

namespace HitBall
{
    public class BattleResultFuhuoWin : BaseWindow
    {
        AD_VideoButtion ad;
        // 倒计时
        float countDownSeconds = 5.0f;
        float countDownInterval = 0.04f;
        float countDownTime = 0;

        GImage circle;
        GTextField count;
        Callback callbackPass;
        public BattleResultFuhuoWin(Callback callbackPass)
        {
            this.callbackPass = callbackPass;
            createUI("HitBall", "BattleResultFuhuoWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            GetChild("btnGo").onClick.Set(onClickGo);
            circle = GetChild("circle").asImage;
            count = GetChild("count").asTextField;
            count.text = "";
            doLoopBegin(countDownInterval, doCountDown);
            ad = AddComp(new AD_VideoButtion(GetChild("btnPlay"), "level_fail_mfzs", onAdPlayed, onAdReady, onClickAdButton));
        }

        void onClickGo()
        {
            CloseImmediate();
            callbackPass?.Invoke();
        }

        void onAdReady(bool isReady)
        {
            // With no ad to show, the window leaves at once as if btnGo had been pressed.
            if(!isReady)
            {
                onClickGo();
                return;
            }
        }
        void onAdPlayed(bool isFinished)
        {
            if(!isFinished)
            {
                doLoopBegin(countDownInterval, doCountDown);
                return;
            }
            CloseImmediate();
            BattleCtrl.inst.FuHuo();
        }

        private void onClickAdButton()
        {
            clearTimer(doCountDown);
        }

        private void doCountDown(object o = null)
        {
            // The countdown pauses while a Top or Guide layer window is up, and time does not
            // advance during that.
            if(GameCtrl.isShowingLayerUpperWindow) return;
            if (countDownTime >= countDownSeconds)
            {
                circle.fillAmount = 0;
                count.text = "0";
                clearTimer(doCountDown);
                onClickGo();
                return;
            }
            circle.fillAmount = (countDownSeconds - countDownTime) / countDownSeconds;

            // Example: at countDownTime 1.2 the fill is 0.76, and 5 × 0.76 = 3.8 rounds up to "4".
            // The sound plays whenever the shown whole second changes, and also on the first tick,
            // because the text starts empty.
            string secondsLeft = Mathf.Ceil(countDownSeconds * circle.fillAmount).ToString();
            if(secondsLeft != count.text)
            {
                GameCtrl.PlayShortSound("Sound_comeBack");
            }
            count.text = secondsLeft;
            countDownTime += countDownInterval;
        }
    }
}
