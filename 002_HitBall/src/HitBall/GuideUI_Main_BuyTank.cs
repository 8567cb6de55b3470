/*
 * Buy-tank guide on the main screen. op is sized and placed over MainUI's buy-tank button, then
 * the tip is created; the tip mirrors op invisibly in its own space and shows an animated hand.
 * GUIDE_DONE disposes both views.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Main_BuyTank : GuideBaseUI
    {
        public GGraph op { get; private set; }

        public GuideUI_Main_BuyTank() : base("GuideUI_Main_BuyTank") {
            
        }

        public override void onUIComlete()
        {
            GObject btnBuy = MainUI.inst.buyTank.obj;

            op = GetChild("op").asGraph;
            op.size = btnBuy.size;
            op.xy = comp.GlobalToLocal(btnBuy.parent.LocalToGlobal(btnBuy.xy));

            // The tip is created only after op is set, because its completion reads guideUI.op's
            // size and position.
            tip = new GuideUI_Main_BuyTankTip(this);
            base.onUIComlete();
        }
    }

    public class GuideUI_Main_BuyTankTip : GuideBaseUITip<GuideUI_Main_BuyTank>
    {
        Transition handHit;

        public GuideUI_Main_BuyTankTip(GuideUI_Main_BuyTank guideUI) : base("GuideUI_Main_BuyTankTip", guideUI)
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
