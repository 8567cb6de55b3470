/*
 * Wraps a hand graphic whose "hit" transition is played from a doLoopBegin callback with a
 * 1.2-second argument; with showAnim false, this class never plays it.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideHand : BaseComponent
    {
        private Transition handHit;

        public GuideHand(GObject obj, bool showAnim = true):base(obj) {
            handHit = obj.asCom.GetTransition("hit");

            if (showAnim) {
                doLoopBegin(1.2f, doHandHit);
            }
        }

        void doHandHit(object o=null) {
            handHit.Play();
        }
    }

}
