/*
 * Start-game panel variant whose endless button shows today's remaining plays and can be unlocked
 * by a rewarded video once they run out. With plays left, a click starts endless directly. With
 * none, the button starts disabled; a ready "extra_mfzs" ad re-enables and relabels it, and a
 * finished video starts the run. It also attaches a red-packet effect chosen by version and a
 * green glow to the endless button.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class MainUI_BtnStartGameCashPoint : MainUI_BtnStartGame
    {
        AD_VideoButtion ad;

        public MainUI_BtnStartGameCashPoint(GObject obj) : base(obj)
        {
            int timesLeft = PlayerModeEndless.inst.GetTimesLeftToday();
            // Filled with plays left and the daily maximum, for example 2 of TIMES_MAX_PER_DAY.
            btnEndless.title = string.Format(GameStrings.Get("fmtTitleBtnEndlessCashPoint"), timesLeft, PlayerModeEndless.TIMES_MAX_PER_DAY);
            btnEndless.enabled = timesLeft > 0;
            if (!btnEndless.enabled)
            {
                // The ad is created only when no plays remain, so a null ad in onClickEndless
                // means plays are left.
                ad = this.AddComp(new AD_VideoButtion(null, "extra_mfzs", onAdPlayed, onAdReady));
            }


            if (GameCtrl.isOverSeaVersion)
            {
                GameCtrl.inst.GetEffectPrefab("HBDK_hongbao_hw", (prefab) =>
                {
                    GameObject go = GameObject.Instantiate(prefab);
                    go.transform.localPosition = new Vector3(-10, -10, 100);
                    go.transform.localScale = UnityEngine.Vector3.one * 100;
                    go.transform.localRotation = UnityEngine.Quaternion.identity;
                    GGraph eff = btnEndless.GetChild("effect").asGraph;
                    // The graph's placeholder display object is disposed before the wrapped effect
                    // replaces it.
                    eff.displayObject.Dispose();
                    eff.SetNativeObject(new GoWrapper(go));
                });
            }
            else
            {
                GameCtrl.inst.GetEffectPrefab("HBDK_hongbao", (prefab) =>
                {
                    GameObject go = GameObject.Instantiate(prefab);
                    go.transform.localPosition = new Vector3(0, 10, 100);
                    go.transform.localScale = UnityEngine.Vector3.one * 100;
                    go.transform.localRotation = UnityEngine.Quaternion.identity;
                    GGraph eff = btnEndless.GetChild("effect").asGraph;
                    eff.displayObject.Dispose();
                    eff.SetNativeObject(new GoWrapper(go));
                });


            }
            GameCtrl.inst.GetEffectPrefab("Effect_greenButton", (prefab) =>
            {
                GameObject go = GameObject.Instantiate(prefab);
                go.transform.localPosition = new UnityEngine.Vector3(0, 0, 100);
                // Non-uniform scale of 62 by 90 stretches the glow to the button's shape.
                go.transform.localScale = new UnityEngine.Vector3(62, 90, 1);
                go.transform.localRotation = UnityEngine.Quaternion.identity;
                GGraph eff = btnEndless.GetChild("effectbg").asGraph;
                eff.displayObject.Dispose();
                eff.SetNativeObject(new GoWrapper(go));
            });

        }

        void onAdReady(bool isReady)
        {
            // Without a ready ad, the button stays disabled and keeps its count label.
            if (!isReady)
                return;
            btnEndless.title = GameStrings.Get("fmtTitleBtnEndlessAD");
            btnEndless.enabled = true;
        }

        void onAdPlayed(bool isFinished)
        {
            // An unfinished video starts nothing and shows no tip.
            if (!isFinished)
                return;
            startEndless();
        }

        /// <summary>
        /// Overrides the base click handler, routing it through the video button when one exists.
        /// </summary>
        public override void onClickEndless()
        {
            if (ad == null)
            {
                startEndless();
            }
            else
            {
                ad.onClickMe();
            }
        }
    }
}
