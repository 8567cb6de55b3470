/*
 * Builds the placement area from a planes grid, a tanks layer given both sell targets, and a hand
 * hint. tanks is created first because the hand hint follows it and needs it, and tipForHand is
 * passed in as the hint's text.
 */
using UnityEngine;
using FairyGUI;

namespace HitBall
{
    public class MainUI_Place : BaseComponent
    {
       
        public MainUI_PlacePlanes planes
        {
            get; private set;
        }
        public MainUI_PlaceTanks tanks
        {
            get; private set;
        }

        public MainUI_Place(GObject obj, MainUI_TankSell sell, MainUI_TankSell sellEffect) : base(obj)
        {
            planes = AddComp(new MainUI_PlacePlanes(GetChild("planes")));
            tanks = AddComp(new MainUI_PlaceTanks(GetChild("tanks"), sell, sellEffect));
            AddComp(new MainUI_PlaceHand(GetChild("hand"), tanks)).SetTip(GetChild("tipForHand"));
            
        }


    }
}
