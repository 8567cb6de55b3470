/*
 * Battle tricks guide built directly on GuideBaseUI, so chapter info stays visible; a click
 * anywhere on it advances to the next guide step.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Battle_Tricks:GuideBaseUI
    {
        public GGraph op { get; private set; }

        public GuideUI_Battle_Tricks() : base("GuideUI_Battle_Tricks") {
            
        }

        public override void onUIComlete()
        {
            comp.onClick.Set(onClick);
            base.onUIComlete();
        }

        void onClick() {
            PlayerGuide.CheckNextGuide();
        }
    }

}
