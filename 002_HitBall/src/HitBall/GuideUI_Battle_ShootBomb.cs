/*
 * Bomb-shot guide and its tip. The guide stores its op graph and then creates the tip. When the
 * tip's own UI completes, it copies op's size and position onto a transparent overlay, going
 * through global coordinates, and adds an animated GuideHand.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Battle_ShootBombTip : GuideBaseUITip<GuideUI_Battle_ShootBomb>
    {
        Transition handHit;

        public GuideUI_Battle_ShootBombTip(GuideUI_Battle_ShootBomb guideUI) : base("GuideUI_Battle_ShootBombTip", guideUI)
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

    public class GuideUI_Battle_ShootBomb : GuideUI_Battle
    {
        public GGraph op { get; private set; }

        public GuideUI_Battle_ShootBomb():base("GuideUI_Battle_ShootBomb") {
            
        }

        public override void onUIComlete()
        {
            op = GetChild("op").asGraph;

            // op has to be assigned before this point, because the tip reads guideUI.op when its
            // UI completes.
            tip = new GuideUI_Battle_ShootBombTip(this);
            base.onUIComlete();
        }
    }

}
