/*
 * Tank-selling guide and tip that show a hand moving from a tank to the sell control. The guide
 * covers the chosen tank with op and the sell control with a transparent opSell, or dispatches
 * GUIDE_DONE when no tank is available. The tip then computes both centres in the hand's space and
 * passes move to doLoopBegin with a 1-second argument.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Main_SellTank : GuideBaseUI
    {
        public GGraph op { get; private set; }
        public GGraph opSell { get; private set; }

        public GuideUI_Main_SellTank() : base("GuideUI_Main_SellTank") {
            
        }

        public override void onUIComlete()
        {
            MainUI_PlanesTank tank = MainUI.inst.place.tanks.GetTankForGuideSell();
            if (tank == null) {
                EventManager.GetInstance.DispatchEvent("GUIDE_DONE");
                return;
            }
            GComponent tankComp = tank.comp;

            op = GetChild("op").asGraph;
            op.size = tank.obj.size;
            // op takes its size from tank.obj but its position from tank.comp.
            op.xy = comp.GlobalToLocal(tankComp.parent.LocalToGlobal(tankComp.xy));

            GObject sell = MainUI.inst.sell.obj;

            opSell = GetChild("opSell").asGraph;
            opSell.alpha = 0;
            opSell.size = sell.size;
            opSell.xy = comp.GlobalToLocal(sell.parent.LocalToGlobal(sell.xy));

            tip = new GuideUI_Main_SellTankTip(this);
            base.onUIComlete();
        }
    }

    public class GuideUI_Main_SellTankTip : GuideBaseUITip<GuideUI_Main_SellTank>
    {
        GObject hand;
        Vector2 startPos, endPos;
        GTweener tweener;

        public GuideUI_Main_SellTankTip(GuideUI_Main_SellTank guideUI) : base("GuideUI_Main_SellTankTip", guideUI)
        {
        }

        public override void onUIComlete()
        {
            hand = GetChild("hand");
            // The hand aims at centres, not corners: opSell at (600,1000) sized 120x80 gives
            // (660,1040) before conversion into the hand's space.
            endPos = hand.parent.GlobalToLocal(guideUI.opSell.parent.LocalToGlobal(guideUI.opSell.xy+ guideUI.opSell.size/2));
            startPos = hand.parent.GlobalToLocal(guideUI.op.parent.LocalToGlobal(guideUI.op.xy+ guideUI.op.size/2));

            doLoopBegin(1f, move);
            base.onUIComlete();
        }

        /// <summary>
        /// Each run snaps the hand back to the tank centre and tweens it linearly to the sell
        /// centre over 0.5 seconds, keeping the tweener until the tween completes.
        /// </summary>
        void move(object o = null) {
            hand.xy = startPos;
            tweener = hand.TweenMove(endPos, 0.5f).SetEase(EaseType.Linear)
                .OnComplete(delegate () { tweener = null; });
        }

        /// <summary>
        /// Kills a running tween so it doesn't go on moving the hand after disposal.
        /// </summary>
        public override void Dispose() {
            tweener?.Kill();
            tweener = null;
            base.Dispose();
        }
    }
}
