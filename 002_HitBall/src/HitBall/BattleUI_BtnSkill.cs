/*
 * Drives the skill button, which fills from stored energy and lets the skill be fired either when
 * energy reaches 100 or by watching a rewarded video while it is not full. Energy is read from and
 * written to GameData under "skillEnergy". Every write redraws the fill bar, the dark overlay and
 * the video prompt, and plays a burst effect when the bar first becomes full. Firing by either
 * route resets energy to 0 and calls BattleCtrl.UseSkill, passing true for the video route and
 * false otherwise. The button hides itself when ammo runs out and redraws after each shot.
 */
using System;

using DG.Tweening;

using UnityEngine;

using Callback_Boolean = System.Action<System.Boolean>;
using EventCallback = System.Action<FairyGUI.EventContext>;

namespace HitBall
{
    public class BattleUI_BtnSkill : BaseComponent
    {
        FairyGUI.GObject play;
        FairyGUI.GObject freeSkill;
        FairyGUI.GObject dark;
        FairyGUI.GImage energy;
        FairyGUI.GGraph effect;

        AD_VideoButtion ad;
        bool isAdReady;

        /// <summary>
        /// -1 means the stored value has not been read yet, so the getter loads it from GameData on
        /// first use.
        /// </summary>
        private int _energy = -1;
        private int skillEnergy
        {
            get
            {
                if(_energy < 0)
                {
                    _energy = GameData.GetInt("skillEnergy");
                }
                return _energy;
            }
            // Every assignment, including += in onEnergyGet, persists the value and redraws the
            // bar.
            set
            {
                _energy = value;
                GameData.SetInt("skillEnergy", value);
                refreshEnergy();
            }
        }

        public bool IsEnergyFull()
        {
            // The stored value is not capped at 100, so this uses >= rather than ==.
            return skillEnergy >= 100;
        }

        /// <summary>
        /// Also clears the skill in use, so onClickMe's isUseSkill check does not block the guided
        /// tap.
        /// </summary>
        public void SetEnergyFullForGuide()
        {
            skillEnergy = 100;
            BattleCtrl.inst.ClearUsingSkill();
        }

        public BattleUI_BtnSkill(FairyGUI.GObject obj) : base(obj)
        {
            var ctrlSkill = comp.GetController("skill");
            // With a robot the skill controller shows page 1, and otherwise the "turn" transition
            // plays.
            if (BattleCtrl.inst.isUsingRobot)
            {
                ctrlSkill.selectedIndex = 1;
            }
            else
            {
                comp.GetTransition("turn").Play();
            }
            

            play = GetChild("play");
            freeSkill = GetChild("freeSkill");
            dark = GetChild("dark");
            energy = GetChild("energy").asImage;
            effect = GetChild("effect").asGraph;

            obj.onClick.Set(onClickMe);

            AddEventListener("ENERGY_GET", onEnergyGet);
            AddEventListener("CHAPTER_LOADED", refreshVisible);
            AddEventListener("FU_HUO", refreshVisible);
            AddEventListener("SHOOTED", onShooted);

            // Must run after the child lookups above, because refreshEnergy touches dark, play and
            // energy. isAdReady is still false here, so the video prompt starts hidden.
            init();

            // The video button gets no GObject of its own. The prompt's visibility is driven
            // through onAdReady, and a click is forwarded by onClickMe.
            ad = AddComp(new AD_VideoButtion(null, "dj_mfzs", onAdPlayed, onAdReady));
            ad.AutoRefresh();
        }

        

        /// <summary>
        /// Also starts the breathing animation when the prompt becomes visible.
        /// </summary>
        private void setPlayVisible(bool vis)
        {
            play.visible = vis;
            freeSkill.visible = vis;
            ShowBreathAnim();
        }

        private void init(object data = null)
        {
            effect.visible = false;
            refreshEnergy();
        }

        /// <summary>
        /// A ready video shows the prompt only if it is not already shown, no skill is active and
        /// the bar is not full. A not-ready report hides the prompt.
        /// </summary>
        private void onAdReady(bool isReady)
        {
            if (isReady)
            {
                isAdReady = true;
                if (play.visible)
                {
                    return;
                }
                if (BattleCtrl.inst.isUseSkill)
                {
                    return;
                }
                if (energy.fillAmount >= 1f)
                {
                    return;
                }
                setPlayVisible(true);
            }
            else
            {
                isAdReady = false;
                setPlayVisible(false);
            }
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished)
            {
                return;
            }

            GameCtrl.PlayMusic("Sound_skillReady");
            skillEnergy = 0;
            showSkillEffect();

            BattleCtrl.inst.UseSkill(true);
            setPlayVisible(false);
        }

        /// <summary>
        /// While a skill is active taps are ignored. With the prompt shown a tap starts the video.
        /// Otherwise a full bar fires the skill and a partly filled one shows a short tip.
        /// </summary>
        private void onClickMe()
        {
            if (BattleCtrl.inst.isUseSkill)
            {
                return;
            }

            if (play.visible)
            {
                ad.onClickMe();
            }
            else
            {
                if (energy.fillAmount >= 1f)
                {
                    GameCtrl.PlayMusic("Sound_skillReady");
                    skillEnergy = 0;
                    showSkillEffect();

                    BattleCtrl.inst.UseSkill(false);
                    setPlayVisible(false);
                    PlayerGuide.CheckNextGuide();
                }
                else
                {
                    new TipFloatWin(GameStrings.Get("needMoreEnergy"), 0.5f);
                }
            }
        }

        /// <summary>
        /// The fraction is capped at 1. For example, 40 energy gives 0.4 with the dark overlay and
        /// an ad-dependent prompt, and 120 gives 1.0 with both hidden.
        /// </summary>
        private void refreshEnergy()
        {
            float v = (float)skillEnergy / 100f;
            if(v >= 1)
            {
                v = 1;
                dark.visible = false;
                setPlayVisible(false);
            }
            else
            {
                dark.visible = true;
                setPlayVisible(isAdReady);
            }
            // Read before fillAmount is updated, so the burst plays only on the change to full,
            // not on every refresh while full.
            bool needPlayEffect = energy.fillAmount < 1f;
            energy.fillAmount = v;
            if(needPlayEffect && v >= 1f)
            {
                GameCtrl.inst.GetEffectPrefab("Effect_tankAtBirth", delegate (GameObject prefab)
                {
                    GameObject go = UnityEngine.Object.Instantiate(prefab);
                    go.transform.localPosition = new Vector3(0f, 0f, 1000f);
                    go.transform.localScale = Vector3.one * 80f;
                    effect.SetPivot(0.5f, 0.5f);
                    effect.displayObject.Dispose();
                    effect.SetNativeObject(new FairyGUI.GoWrapper(go));
                    effect.visible = true;
                });
            }
        }

        /// <summary>
        /// Stops the skill-ready sound and hides the effect, then redraws the energy bar and
        /// visibility.
        /// </summary>
        private void onShooted(object data = null)
        {
            GameCtrl.StopMusic("Sound_skillReady");
            effect.visible = false;
            refreshEnergy();
            refreshVisible();
        }

        /// <summary>
        /// Hides the whole button when no ammo is left.
        /// </summary>
        private void refreshVisible(object data = null)
        {
            SetVisible(BattleCtrl.inst.ammoCount > 0);
        }

        private void onEnergyGet(object data = null)
        {
            // The event data must be an int. Each gain is capped, so 50 with ENERGY_MAX_ONCE of 20
            // adds only 20.
            int n = Mathf.Min(DataConfig.ENERGY_MAX_ONCE, (int)data);
            skillEnergy += n;
        }

        private void showSkillEffect()
        {
            GameCtrl.inst.GetBattleEffectPrefab("Effect_Skill_button", delegate (GameObject prefab)
            {
                GameObject go = UnityEngine.Object.Instantiate(prefab);
                go.transform.localPosition = new Vector3(0f, 0f, 1000f);
                go.transform.localScale = Vector3.one * 90f;
                effect.displayObject.Dispose();
                effect.SetNativeObject(new FairyGUI.GoWrapper(go));
                effect.visible = true;
            });
        }

        /// <summary>
        /// Re-arms itself as the transition's completion callback, so the breathing loops while the
        /// prompt is visible and stops once it is hidden.
        /// </summary>
        private void ShowBreathAnim()
        {
            if (play.visible && !comp.GetTransition("breath").playing)
            {
                comp.GetTransition("breath").Play(ShowBreathAnim);
            }
        }
    }
}
