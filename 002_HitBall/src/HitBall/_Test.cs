/*
 * Puts the debug window behind a hidden unlock. Once GameCtrl.isTestEnabled is set, clicking the
 * target object opens TestWin. Until then a swipe on the root must pass through screen corners in
 * a fixed order (top-left, bottom-left, bottom-right, top-right, twice, then top-left again).
 * Finishing that sequence sets the flag and hooks the click.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace HitBall{
    public class _Test: BaseComponent{
        private GObject       targetObj;
        private const int     AREA_WIDTH = 100;
        /// <summary>
        /// Each corner area is a 100×100 square anchored at its top-left point.
        /// </summary>
        private Vector2       areaSize   = Vector2.one * AREA_WIDTH;
        private List<Vector2> areas      = new List<Vector2>();

        public _Test(GObject targetObj = null){
            // With no target nothing is hooked, so the panel stays inert.
            if(targetObj == null){
                return;
            }

            this.targetObj = targetObj;
            if(GameCtrl.isTestEnabled){
                SetEnable();
            }else{
                enableSwipToTest();
            }
        }

        private void SetEnable(){
            GameCtrl.isTestEnabled = true;
            targetObj.onClick.Set(onClick);
        }

        private void onClick(){
            new TestWin();
        }

        private void enableSwipToTest(){
            var gesture = new SwipeGesture(GRoot.inst);
            gesture.onBegin.Set(onSwipeBegin);
            gesture.onEnd.Set(onSwipeEnd);
            gesture.onMove.Set(onSwipeMove);
        }

        private void onSwipeBegin(){
            // Each new swipe restarts the sequence from the first corner.
            areas.Clear();

            var areaLT = Vector2.zero;
            var areaLB = new Vector2(0, GRoot.inst.height - areaSize.y);
            // On a 720×1280 root, LB is (0,1180), RB (620,1180) and RT (620,0).
            var areaRB = GRoot.inst.size - areaSize;
            var areaRT = new Vector2(GRoot.inst.width - areaSize.x, 0);
            for(int i = 0; i < 2; ++i){
                areas.Add(areaLT);
                areas.Add(areaLB);
                areas.Add(areaRB);
                areas.Add(areaRT);
            }

            // Nine targets in all: the four-corner loop twice plus a final top-left.
            areas.Add(areaLT);
        }

        /// <summary>
        /// Ending a swipe keeps progress; only the next onSwipeBegin resets it.
        /// </summary>
        private void onSwipeEnd(){
        }

        private void onSwipeMove(){
            if(areas.Count == 0){
                return;
            }

            // Only the head of the list is tested, so corners must be hit in order; bounds are
            // strict, so a touch exactly on an edge does not count.
            var area    = areas[0];
            var maxArea = area + areaSize;
            var pos     = GRoot.inst.GlobalToLocal(Stage.inst.touchPosition);
            if(pos.x > area.x && pos.x < maxArea.x
                              && pos.y > area.y && pos.y < maxArea.y){
                Debug.Log("####################################");
                areas.RemoveAt(0);
                if(areas.Count == 0){
                    // Clearing the last corner within one swipe turns testing on and hooks the
                    // click.
                    SetEnable();
                }
            }
        }
    }
}
