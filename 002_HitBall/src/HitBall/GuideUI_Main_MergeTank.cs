/*
 * Tank-merge guide and its tip. The guide asks MainUI's tank list for a tank to merge. With none,
 * it dispatches GUIDE_DONE and stops; otherwise op moves onto that tank, and the tip copies op's
 * position, but not its size, onto a transparent overlay.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall {
    public class GuideUI_Main_MergeTankTip : GuideBaseUITip<GuideUI_Main_MergeTank>
    {
        public GuideUI_Main_MergeTankTip(GuideUI_Main_MergeTank guideUI) : base("GuideUI_Main_MergeTankTip", guideUI)
        {
        }

        public override void onUIComlete()
        {
            GGraph op = GetChild("op").asGraph;
            op.alpha = 0;
            op.xy = op.parent.GlobalToLocal(guideUI.op.parent.LocalToGlobal(guideUI.op.xy));

            base.onUIComlete();
        }
    }

    public class GuideUI_Main_MergeTank : GuideBaseUI
    {
        public GGraph op { get; private set; }

        public GuideUI_Main_MergeTank() : base("GuideUI_Main_MergeTank") {
            
        }

        public override void onUIComlete()
        {
            MainUI_PlanesTank tank = MainUI.inst.place.tanks.GetTankForGuideMerge();
            if (tank == null) {
                EventManager.GetInstance.DispatchEvent("GUIDE_DONE");
                return;
            }
            GComponent tankComp = tank.comp;


            op = GetChild("op").asGraph;
            op.xy = comp.GlobalToLocal(tankComp.parent.LocalToGlobal(tankComp.xy));

            // The tip comes after op is placed, since its completion reads guideUI.op.
            tip = new GuideUI_Main_MergeTankTip(this);
            base.onUIComlete();
        }
    }

}
