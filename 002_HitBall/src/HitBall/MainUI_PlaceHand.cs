/*
 * Shows an animated hand that hints at merging two tanks. When the tanks update or a guide shows,
 * the hint hides and a one-shot timer of INTERVAL_TIP restarts. When the timer fires outside a
 * guide, it asks the tanks for a mergeable pair and moves the hand from the first tank's centre to
 * the second's, repeating while isTip stays set. With cash points on, a text tip is also placed
 * under the second tank.
 */
using FairyGUI;
using UnityEngine;
using DG.Tweening;

namespace HitBall
{
    public class MainUI_PlaceHand : BaseComponent
    {
        const int INTERVAL_TIP = 8;

        bool isTip = false;
        GObject objTip;
        public void SetTip(GObject tip)
        {
            objTip = tip;
            objTip.text = GameStrings.Get("tipMergeForCash");
            objTip.visible = false;
        }
        const float DURATION_TIP = 1;

        public override void SetVisible(bool vis)
        {
            base.SetVisible(vis);
            if (objTip != null)
                objTip.visible = (PlayerCashPoint.isEnabled && vis && PlayerData.me.unlockTankId < DataConfig.TANK_ID_MAX);
        }

        private MainUI_PlaceTanks tanks;
        GTweener tweener;
        public MainUI_PlaceHand(GObject obj, MainUI_PlaceTanks tanks) : base(obj)
        {
            AddEventListener("PLANER_TANK_UPDATED", startTipTimer);
            AddEventListener("GUIDE_SHOW", startTipTimer);
            this.tanks = tanks;
            SetVisible(false);
            startTipTimer();
        }

        private void startTipTimer(object o=null)
        {
            isTip = false;
            SetVisible(false);
            // Clearing first keeps a single pending tipMerge, so repeated events push the hint
            // back instead of stacking timers.
            clearTimer(tipMerge);
            doOnce(INTERVAL_TIP, tipMerge); 
        }
        
        void tipMerge(object o=null)
        {
            if (GameCtrl.isShowingLayerGuide)
            {
                // During a guide the wait simply starts over.
                startTipTimer();
                return;
            }
            MainUI_PlanesTank tank1, tank2;
            if (tanks.GetTanksCanMerge(out tank1, out tank2))
            {
                isTip = true;
                showTip(tank1, tank2);
                if (PlayerCashPoint.isEnabled && objTip!=null)
                {
                    setTipPos(tank2.obj);
                }
            }
        }

        void setTipPos(GObject tank)
        {
            // Maps the tank's position through global space into the tip's parent, since the two
            // can sit in different containers.
            var pos = objTip.parent.GlobalToLocal(tank.parent.LocalToGlobal(tank.xy));
            // Centres the tip under the tank, SPACE_HEIGHT below its bottom edge, then clamps it
            // inside the parent's width; e.g. a 300-wide tip under a 170-wide tank starts 65 left
            // of the tank.
            objTip.x = pos.x + (tank.width - objTip.width) / 2;
            objTip.y = pos.y + tank.height + SPACE_HEIGHT;
            if (objTip.x + objTip.width > objTip.parent.width)
                objTip.x = objTip.parent.width - objTip.width;
            if (objTip.x <0)
                objTip.x = 0;
        }

        const int SPACE_HEIGHT = 20;

        void showTip(MainUI_PlanesTank tank1, MainUI_PlanesTank tank2)
        {
            if (isTip)
            {
                SetVisible(true);
                // A non-null tweener means a move is running; its OnComplete calls showTip again,
                // so the hand loops from tank1 to tank2 until isTip is cleared and the next call
                // hides it.
                if (tweener == null)
                {
                    obj.xy = getCenterPos(tank1.obj);
                    tweener = obj.TweenMove(getCenterPos(tank2.obj), DURATION_TIP).OnComplete(() =>
                    {
                        tweener = null;
                        showTip(tank1, tank2);
                    });
                }
            }
            else
            {
                SetVisible(false);
            }
        }

        Vector2 getCenterPos(GObject o)
        {
            // Centre of o (its position plus half its size), mapped into the hand's parent space.
            return obj.parent.GlobalToLocal(o.parent.LocalToGlobal(o.xy + o.size / 2));
        }

        public override void Dispose()
        {
            // Killed without completing, so OnComplete does not start the next move.
            if (tweener != null)
                tweener.Kill(false);
            tweener = null;
            base.Dispose();
        }
    }
}
