/*
 * Lab-open guide. op covers the lab button in MainUI's right-hand buttons, and the paired tip
 * mirrors that area invisibly and adds an animated hand. The guide owns the tip and disposes it on
 * GUIDE_DONE.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Main_LabOpen : GuideBaseUI
    {
        public GGraph op { get; private set; }

        public GuideUI_Main_LabOpen() : base("GuideUI_Main_LabOpen") {
            
        }

        public override void onUIComlete()
        {
            GObject btnLab = MainUI.inst.rightBtns.btnLab.obj;

            op = GetChild("op").asGraph;
            op.size = btnLab.size;
            op.xy = comp.GlobalToLocal(btnLab.parent.LocalToGlobal(btnLab.xy));

            // The tip is constructed after op is placed, since its completion copies guideUI.op's
            // size and position.
            tip = new GuideUI_Main_LabOpenTip(this);
            base.onUIComlete();
        }
    }

    public class GuideUI_Main_LabOpenTip : GuideBaseUITip<GuideUI_Main_LabOpen>
    {
        Transition handHit;

        public GuideUI_Main_LabOpenTip(GuideUI_Main_LabOpen guideUI) : base("GuideUI_Main_LabOpenTip", guideUI)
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
