/*
 * Lays out plane slots in a centred grid. The constructor reads the resource of a template child,
 * clears all existing children and creates 12 hidden copies keyed 1 to 12. adjustTankPlace runs
 * again on every PLAYER_PLANE_COUNT_UPDATED event; it positions and shows the first planeCount
 * slots and hides the rest. GetPlaneCount counts the visible slots.
 */
using UnityEngine;
using System.Collections.Generic;
using FairyGUI;

namespace HitBall
{
    public class MainUI_PlacePlanes : BaseComponent
    {
        Dictionary<int, MainUI_PlanesPlane> planes = new Dictionary<int, MainUI_PlanesPlane>();

        public MainUI_PlacePlanes(GObject obj) : base(obj)
        {
            // Read before RemoveChildren, which disposes the template along with the other
            // children.
            var resURL = GetChild("n0/n0").asCom.resourceURL;
            comp.RemoveChildren(0, comp.numChildren - 1, true);
            // Keys run from 1 to 12, so the layout methods expect planeCount to be at most 12.
            for (int i = 1; i <= 12; i++)
            {
                var g = UIPackage.CreateObjectFromURL(resURL);
                g.visible = false;
                comp.AddChild(g);
                planes.Add(i, new MainUI_PlanesPlane(g));
            }
            AddEventListener("PLAYER_PLANE_COUNT_UPDATED", adjustTankPlace);
            adjustTankPlace();
        }

        public int GetPlaneCount()
        {
            var count = 0;
            foreach (var p in planes.Values)
                if (p.obj.visible)
                    count++;
            return count;
        }

        void adjustTankPlace(object data = null)
        {
            var cx = comp.width / 2;
            var cy = comp.height / 2;
            var planeCount = PlayerData.me.planeCount;
            var width = 170;
            var height = 165;
            var padingX = 10;
            var padingY = 0;
            var deltaX = width + padingX;
            var deltaY = height + padingY;
            // Columns are the rounded-up square root, at least 1, and rows cover the rest; for 5
            // planes that gives 3 columns and 2 rows, 180*3-10 = 530 wide and 165*2 = 330 high.
            var colCout = Mathf.Max(1, (int)Mathf.Ceil(Mathf.Sqrt(planeCount)));
            var rowCout = (int)Mathf.Ceil((float)planeCount / (float)colCout);
            var allWidth = deltaX * colCout - padingX;
            var allHeight = deltaY * rowCout - padingY;
            
            //第一个坦克位置的x
            var x0 = cx - allWidth / 2;
            //第一个坦克位置的y
            var y0 = cy - allHeight / 2;

            var x00 = x0;
            // A short last row is centred on its own: for 5 planes fmod is 2, so that row is 350
            // wide and starts at cx-175.
            var fmod = planeCount % colCout;
            if (fmod > 0)
            {
                var w = allWidth;
                w = deltaX * fmod - padingX;
                x00 = cx - w / 2;
            }
            else
                fmod = colCout;
            for (int i = 0; i < planeCount; i++)
            {
                var col = i % colCout;
                var row = i / colCout;
                // Only the final row uses x00, and when the rows fill evenly x00 equals x0.
                var x = row + 1 >= rowCout ? x00 : x0;
                planes[i + 1].obj.SetXY(deltaX * col + x, deltaY * row + y0);
                planes[i + 1].obj.visible = true;
            }
            // Slots beyond a lowered count are hidden again.
            for (int i = planeCount + 1; i <= planes.Count; i++)
                planes[i].obj.visible = false;
        }
        /// <summary>
        /// Places slots in rows of four at 180 by 165 steps from the top-left, without centring and
        /// without changing visibility.
        /// </summary>
        void adjustTankPlaceSimple(object data = null)
        {
            var planeCount = PlayerData.me.planeCount;
            for (int i = 1; i <= planeCount; i++)
                planes[i].obj.SetXY(180 * ((i - 1) % 4), 165 * ((i - 1) / 4));
        }
    }
}
