/*
 * Battle goal guide: a click anywhere on its view advances to the next guide step, and the
 * inherited completion hides chapter info and listens for GUIDE_DONE.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Battle_Goal : GuideUI_Battle
    {
        public GGraph op { get; private set; }

        public GuideUI_Battle_Goal():base("GuideUI_Battle_Goal") {
            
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
