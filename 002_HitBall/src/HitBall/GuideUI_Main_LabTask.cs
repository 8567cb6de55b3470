/*
 * Lab task guide that frames the area returned by the task list's getGuideArea; btnOK advances to
 * the next guide step.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Main_LabTask : GuideBaseUI
    {
        public GGraph op { get; private set; }

        public GuideUI_Main_LabTask() : base("GuideUI_Main_LabTask") {

        }

        public override void onUIComlete()
        {
            Rect rect = LabTaskUI.inst.taskList.getGuideArea();
            op = GetChild("op").asGraph;
            // The rect's position goes straight to GlobalToLocal, and op grows 10 units on each
            // side, so a 300x80 area becomes a 320x100 frame.
            op.size = rect.size + Vector2.one*20;
            op.xy = comp.GlobalToLocal(rect.position)-Vector2.one*10;
            GetChild("btnOK").onClick.Set(onClick);

            base.onUIComlete();
        }

        void onClick()
        {
            PlayerGuide.CheckNextGuide();
        }
    }
}
