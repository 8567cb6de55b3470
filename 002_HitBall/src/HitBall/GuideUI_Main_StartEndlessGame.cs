/*
 * Endless-mode start guide. op covers MainUI's endless button, and then the tip sets its text from
 * GameStrings, mirrors op invisibly and adds an animated hand. The tip must be created after op is
 * set, because it reads guideUI.op when its own UI completes.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Main_StartEndlessGame : GuideBaseUI
    {
        public GGraph op { get; private set; }

        public GuideUI_Main_StartEndlessGame() : base("GuideUI_Main_StartEndlessGame") {
            
        }

        public override void onUIComlete()
        {
            GButton btnEndless = MainUI.inst.startGames.btnEndless;

            op = GetChild("op").asGraph;
            op.size = btnEndless.size;
            op.xy = comp.GlobalToLocal(btnEndless.parent.LocalToGlobal(btnEndless.xy));

            tip = new GuideUI_Main_StartEndlessGameTip(this);
            base.onUIComlete();
        }
    }

    public class GuideUI_Main_StartEndlessGameTip : GuideBaseUITip<GuideUI_Main_StartEndlessGame>
    {
        Transition handHit;

        public GuideUI_Main_StartEndlessGameTip(GuideUI_Main_StartEndlessGame guideUI) : base("GuideUI_Main_StartEndlessGameTip", guideUI)
        {
        }

        public override void onUIComlete()
        {
            // The label text comes from the tipGuideStartEndless game string, replacing whatever
            // the package authored.
            GetChild("tip").asTextField.text = GameStrings.Get("tipGuideStartEndless");

            GGraph op = GetChild("op").asGraph;
            op.alpha = 0;
            op.size = guideUI.op.size;
            op.xy = op.parent.GlobalToLocal(guideUI.op.parent.LocalToGlobal(guideUI.op.xy));

            AddComp<GuideHand>(new GuideHand(GetChild("hand"), true));

            base.onUIComlete();
        }
    }

}
