/*
 * Tip view for the shooting guide. It mirrors the guide's op area as an invisible graph in its own
 * coordinate space, converting through global coordinates, and adds an animated GuideHand on its
 * hand child.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Battle_ShootTip : GuideBaseUITip<GuideUI_Battle_Shoot>
    {
        Transition handHit;

        public GuideUI_Battle_ShootTip(GuideUI_Battle_Shoot guideUI):base("GuideUI_Battle_ShootTip", guideUI)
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
