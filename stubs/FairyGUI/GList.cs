// Stand-in for FairyGUI: lists with an item renderer, an item pool and a plain scroll position.
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void ListItemRenderer(int index, GObject item);

    public class GList : GComponent
    {
        readonly List<GObject> _pool = new List<GObject>();
        int _firstInView;
        public string defaultItem;
        public ListItemRenderer itemRenderer;
        public int lineGap;
        public int columnGap;
        public int selectedIndex = -1;
        public EventListener onClickItem { get; private set; }

        public GList()
        {
            scrollPane = new ScrollPane();
            onClickItem = new EventListener(this, "onClickItem");
        }

        /// <summary>
        /// Just the list's width. FairyGUI gives the scroll pane's view width, which leaves out
        /// margins and scrollbars.
        /// </summary>
        public float viewWidth { get { return width; } }

        // Setting it adds or pools items, then renders every item.
        public int numItems
        {
            get { return numChildren; }
            set
            {
                while (numChildren > value && value >= 0)
                    RemoveChildToPool(GetChildAt(numChildren - 1));
                while (numChildren < value)
                    if (AddItemFromPool() == null)
                        return;
                RefreshVirtualList();
            }
        }

        /// <summary>
        /// Does nothing: the list keeps one child per item. FairyGUI's virtual list creates only
        /// the items in view and reuses them while scrolling.
        /// </summary>
        public void SetVirtual() { }

        public void RefreshVirtualList()
        {
            if (itemRenderer == null)
                return;
            for (int i = 0; i < numChildren; i++)
                itemRenderer(i, GetChildAt(i));
        }

        public GObject GetFromPool(string url)
        {
            url = url ?? defaultItem;
            GObject obj = _pool.Find(o => o.resourceURL == url);
            if (obj != null)
                _pool.Remove(obj);
            else
                obj = UIPackage.CreateObjectFromURL(url);
            return obj;
        }

        public GObject AddItemFromPool(string url = null)
        {
            GObject obj = GetFromPool(url);
            return obj == null ? null : AddChild(obj);
        }

        public void RemoveChildToPool(GObject child)
        {
            if (child != null && child.parent == this)
            {
                RemoveChild(child);
                _pool.Add(child);
            }
        }

        public void RemoveChildrenToPool()
        {
            while (numChildren > 0)
                RemoveChildToPool(GetChildAt(0));
        }

        // No real scrolling: the item becomes the first in view and onScroll is raised.
        public void ScrollToView(int index, bool ani = false)
        {
            if (index < 0 || index >= numChildren)
                return;
            _firstInView = index;
            scrollPane.posX = GetChildAt(index).x;
            scrollPane.onScroll.Call();
        }

        public int GetFirstChildInView()
        {
            return numChildren == 0 ? -1 : System.Math.Min(_firstInView, numChildren - 1);
        }

        internal void ItemClicked(GObject item)
        {
            selectedIndex = GetChildIndex(item);
            onClickItem.Call(item);
        }

        public override void Dispose()
        {
            if (isDisposed || Stage.OffMain)
                return;
            base.Dispose();
            foreach (var o in _pool)
                o.Dispose();
            _pool.Clear();
        }
    }
}
