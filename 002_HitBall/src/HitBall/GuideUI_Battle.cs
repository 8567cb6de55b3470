/*
 * Base for battle-screen guides: it hides the battle UI's chapter info once the guide's UI is
 * ready and shows it again on hide, before the shared disposal runs.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Battle : GuideBaseUI
    {
        protected GuideUI_Battle(string uiName) : base(uiName) {

        }

        public override void onUIComlete()
        {
            BattleUI.inst.chapterInfo.SetVisible(false);
            base.onUIComlete();
        }

        protected override void hide(object o)
        {
            BattleUI.inst.chapterInfo.SetVisible(true);
            base.hide(o);
        }
    }

}
