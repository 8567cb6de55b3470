/*
 * Keeps the ammo label in step with the battle's ammo count, refreshing on chapter load, revive
 * and every shot, and turning it red when 3 or fewer shells remain.
 */
using System;
using Callback_Boolean = System.Action<System.Boolean>;
using EventCallback = System.Action<FairyGUI.EventContext>;

namespace HitBall
{
    public class BattleUI_AmmoCount : BaseComponent
    {

        FairyGUI.GLabel ammoCount;
        int skillEnergy;

        FairyGUI.GObject dark;
        FairyGUI.GImage energy;
        FairyGUI.GGraph effect;

        public BattleUI_AmmoCount(FairyGUI.GObject obj) : base(obj)
        {
            ammoCount = obj.asLabel;
            
            AddEventListener("CHAPTER_LOADED", refresh);
            AddEventListener("FU_HUO", refresh);
            AddEventListener("SHOOTED", refresh);
            refresh();
        }

        private void refresh(object data = null)
        {
            ammoCount.title = "x" + BattleCtrl.inst.ammoCount;
            // Above 3 shells the label is white (controller index 0), and at 3 or fewer it is red
            // (index 1).
            var color = BattleCtrl.inst.ammoCount > 3 ? "white" : "red";
            ammoCount.GetController("color").selectedIndex = color == "white" ? 0 : 1;
        }
    }
}
