/*
 * Builds and owns the in-battle HUD as a single static instance. It picks a chapter-info panel for
 * the battle mode, adds the skill button, ammo count and aim component, and wires pause and shoot
 * input. It also handles the victory effect and an optional test overlay for frame rate and goal
 * counts. BattleUI.Close disposes the current instance and clears inst. Result windows and the
 * pause exit call it before loading the main scene, and creating a new BattleUI calls it first.
 * The abstract BattleUI_ChapterInfo gives mode panels a shared chapter list, an index into it, and
 * loadChapter to start the chapter at that index.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace HitBall
{

    public class BattleUI : BaseSprite
    {

        /// <summary>
        /// Set by the constructor and cleared by Close, so it is null between battles.
        /// </summary>
        public static BattleUI inst { get; private set; }


        public BattleUI_ChapterInfo chapterInfo { get; private set; }
        public BattleUI_AmmoCount ammoCount { get; private set; }
        public BattleUI_BtnSkill btnSkill { get; private set; }

        public BattleUI_MiaoZhun miaoZhun { get; private set; }

        private AD_Banner adBanner;
        
        /// <summary>
        /// -1 means no frame rate has arrived yet, so showInfo leaves the fps line out.
        /// </summary>
        private int fps = -1;
        private GoalCountTool.Info goalCounts;

        public BattleUI()
        {
            // Any earlier HUD is disposed before this one takes its place as inst.
            Close();
            inst = this;
            createUIAsync("HitBall", "BattleUI", onUIComlete);
        }

        public static void Close()
        {
            if (inst != null)
            {
                inst.Dispose();
                inst = null;
            }
        }

        public void onUIComlete()
        {
            // The controller index comes straight from BattleCtrl.mode, so the package's
            // controller pages must follow the mode values.
            comp.GetController("mode").selectedIndex = BattleCtrl.mode;
            if(BattleCtrl.mode == BattleCtrl.MODE_ENDLESS)
            {
                chapterInfo = AddComp<BattleUI_ChapterInfoEndless>(new BattleUI_ChapterInfoEndless(GetChild("chapterInfoEndless")));
            }
            else if (BattleCtrl.mode == BattleCtrl.MODE_TIAOZHAN)
            {
                chapterInfo = AddComp<BattleUI_ChapterInfoTiaoZhan>(new BattleUI_ChapterInfoTiaoZhan(GetChild("chapterInfoTZ")));
            }
            else
            {
                chapterInfo = AddComp<BattleUI_ChapterInfoNormal>(new BattleUI_ChapterInfoNormal(GetChild("chapterInfo")));
            }
            btnSkill = AddComp<BattleUI_BtnSkill>(new BattleUI_BtnSkill(GetChild("btnSkill")));
            ammoCount = AddComp<BattleUI_AmmoCount>(new BattleUI_AmmoCount(GetChild("paodan")));
            miaoZhun = AddComp<BattleUI_MiaoZhun>(new BattleUI_MiaoZhun(GetChild("miaoZhun")));
            
            GetChild("btnPause").onClick.Set(onClickPause);
            GetChild("shoot").onTouchBegin.Set(onShoot);

            if (BattleCtrl.mode == BattleCtrl.MODE_NORMAL)
            {
                // The guide component is added only in normal mode.
                AddComp<BattleUI_Guide>(new BattleUI_Guide());
            }

            AddEventListener("CHAPTER_VICTORY", onChapterVictory);
            AddEventListener("CHAPTER_LOADED", onChapterLoaded);

            // Sent after the chapter-info panel and this HUD have registered their CHAPTER_LOADED
            // listeners.
            EventManager.GetInstance.DispatchEvent("CHAPTER_LOADED");
            
            adBanner = AddComp(new AD_Banner("banner"));
            
            // The debug overlay runs only when testing is enabled and the test flag asks for it.
            if (GameCtrl.isTestEnabled && GameTest.showFpsAndGoalCount)
            {
                FpsTool.Start();
                AddEventListener(FpsTool.EVENT_NAME, getFps);
                GoalCountTool.Start();
                AddEventListener(GoalCountTool.EVENT_NAME, getGoalCounts);
            }
        }

        private void closeAD(object o = null)
        {
            if (adBanner != null)
            {
                adBanner.CloseAD();
                adBanner = null;
            }
        }
        
        /// <summary>
        /// The label shows the fps line when known, followed by goalCounts as a string once any
        /// have arrived.
        /// </summary>
        private void showInfo()
        {
            string infoFpsStr = "";
            if (fps >= 0)
            {
                infoFpsStr = string.Format("fps:{0}\n", fps);
            }
            if (goalCounts == null)
            {
                GetChild("fps").asTextField.text = infoFpsStr;
            }
            else
            {
                GetChild("fps").asTextField.text = string.Format("{0}{1}", infoFpsStr, goalCounts);
            }
        }
        
        /// <summary>
        /// The event data is cast straight to int, so the fps event must carry an int.
        /// </summary>
        private void getFps(object o)
        {
            fps = (int) o;
            showInfo();
        }

        private void getGoalCounts(object o)
        {
            goalCounts = (GoalCountTool.Info) o;
            showInfo();
        }

        private void onChapterLoaded(object o = null)
        {
            PlayerGuide.CheckNextGuide();
        }

        private void onChapterVictory(object o = null)
        {
            GameCtrl.PlayShortSound("Sound_victory");

            // Effect prefab loads arrive through a callback. The effect graph's own display object
            // is replaced by the wrapped victory effect, placed 800 units forward, scaled 90 times
            // and given a BattleDisappear component.
            GameCtrl.inst.GetBattleEffectPrefab("Effect_Victory", delegate (UnityEngine.GameObject prefab)
            {
                UnityEngine.GameObject go = UnityEngine.Object.Instantiate(prefab);
                go.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 800f);
                go.transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
                go.transform.localScale = UnityEngine.Vector3.one * 90f;
                go.AddComponent<BattleDisappear>().SetChangeScale(false);
                FairyGUI.GGraph gGraph = GetChild("effect").asGraph;
                gGraph.displayObject.Dispose();
                gGraph.SetNativeObject(new FairyGUI.GoWrapper(go));
            });
        }

        /// <summary>
        /// Calls PlayerGuide.CheckNextGuide before the aim component's onShoot.
        /// </summary>
        private void onShoot()
        {
            PlayerGuide.CheckNextGuide();
            miaoZhun.onShoot();
        }

        /// <summary>
        /// The pause window gets the exit action: record perfect-run state on exit, dispose the
        /// HUD, then load the main scene.
        /// </summary>
        private void onClickPause()
        {
            new PauseWin(delegate ()
            {
                BattleCtrl.inst.checkPerffectWhileExit();
                Close();
                GameCtrl.GoMainScene();
            });
        }

        /// <summary>
        /// The banner is closed before the base disposal.
        /// </summary>
        public override void Dispose()
        {
            closeAD();
            base.Dispose();
        }

    }

    /// <summary>
    /// Base for the mode-specific chapter panels. Its constructor subscribes the three chapter
    /// events, so subclasses only implement the handlers and fill chapterIds.
    /// </summary>
    public abstract class BattleUI_ChapterInfo : BaseComponent
    {
        protected int currChapterIndex;

        /// <summary>
        /// Filled by subclasses and indexed by currChapterIndex.
        /// </summary>
        protected List<int> chapterIds = new List<int>();

        public BattleUI_ChapterInfo(FairyGUI.GObject obj) : base(obj)
        {
            currChapterIndex = 0;
            AddEventListener("CHAPTER_LOADED", onChapterLoaded);
            AddEventListener("CHAPTER_CLEAR", onChapterClear);
            AddEventListener("CHAPTER_FAIL", onChapterFail);
        }

        protected abstract void onChapterLoaded(object o = null);

        protected abstract void onChapterClear(object o = null);

        protected abstract void onChapterFail(object o = null);

        /// <summary>
        /// A test chapter selection overrides the list. Otherwise the ID comes from the list when
        /// the index is in range. An ID below 1, including an out-of-range index, loads nothing.
        /// The second argument is the 1-based position: index 0 with chapterIds [7] calls
        /// LoadChapter(7, 1).
        /// </summary>
        protected virtual void loadChapter()
        {
            int chapterId = 0;
            if (GameCtrl.isTestEnabled && GameTest.isSelectedChapter)
            {
                chapterId = GameTest.selectedChapterId;
            }
            else if (currChapterIndex >= 0 && currChapterIndex < chapterIds.Count)
            {
                chapterId = chapterIds[currChapterIndex];
            }
            if (chapterId < 1)
            {
                return;
            }
            BattleCtrl.inst.LoadChapter(chapterId, currChapterIndex + 1);
        }
    }
}
