/*
 * Lab-activation guide. op is sized and placed over LaboratoryWin's activate button, then a tip is
 * created that copies op onto a transparent graph in its own coordinates and adds an animated
 * GuideHand. Both are disposed together when GUIDE_DONE arrives.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Main_LabActivate : GuideBaseUI
    {
        public GGraph op { get; private set; }

        public GuideUI_Main_LabActivate() : base("GuideUI_Main_LabActivate") {
            
        }

        public override void onUIComlete()
        {
            GButton btnActivate = LaboratoryWin.inst.btnActivate;

            op = GetChild("op").asGraph;
            op.size = btnActivate.size;
            op.xy = comp.GlobalToLocal(btnActivate.parent.LocalToGlobal(btnActivate.xy));

            // This order matters: the tip's completion reads guideUI.op, so op must be placed
            // first.
            tip = new GuideUI_Main_LabActivateTip(this);
            base.onUIComlete();
        }
    }

    public class GuideUI_Main_LabActivateTip : GuideBaseUITip<GuideUI_Main_LabActivate>
    {
        Transition handHit;

        public GuideUI_Main_LabActivateTip(GuideUI_Main_LabActivate guideUI) : base("GuideUI_Main_LabActivateTip", guideUI)
        {
        }

        public override void onUIComlete()
        {
            GGraph op = GetChild("op").asGraph;
            op.alpha = 0;
            op.size = guideUI.op.size;
            op.xy = op.parent.GlobalToLocal(guideUI.op.parent.LocalToGlobal(guideUI.op.xy));

            AddComp<GuideHand>(new GuideHand(GetChild("hand"), true));

            base.onUIComlete();
        }
    }

}
