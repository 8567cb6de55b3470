/*
 * Battle shooting guide that stores its op area for the tip, lays a transparent opAmmo box over
 * the battle UI's ammo counter, and then creates the tip.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Battle_Shoot : GuideUI_Battle
    {
        public GGraph op { get; private set; }

        public GuideUI_Battle_Shoot() : base("GuideUI_Battle_Shoot") {
            
        }

        public override void onUIComlete()
        {
            op = GetChild("op").asGraph;
            GObject ammo = BattleUI.inst.ammoCount.obj;
            GGraph opAmmo = GetChild("opAmmo").asGraph;
            opAmmo.alpha = 0;
            // The 5-unit margin grows the box on every side: a 100x40 counter at (200,300) in
            // guide space gets a 110x50 box at (195,295).
            Vector2 fixV2 = Vector2.one * 5;
            opAmmo.xy = opAmmo.parent.GlobalToLocal(ammo.parent.LocalToGlobal(ammo.xy))-fixV2;
            opAmmo.size = ammo.size + fixV2*2;

            tip = new GuideUI_Battle_ShootTip(this);
            base.onUIComlete();
        }
    }

}
