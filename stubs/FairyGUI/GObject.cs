// Stand-in for FairyGUI: the base UI object (geometry, state, events, tweens); draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public enum RelationType { Width, Height, Size }

    public class GObject
    {
        float _x, _y, _width, _height;
        string _text, _icon;
        List<KeyValuePair<GObject, RelationType>> _relations;

        public string name = "";
        public object data;
        public bool visible = true;
        public bool touchable = true;
        public bool grayed;
        public bool draggable;
        public float alpha = 1;
        public float rotation;
        public float scaleX = 1, scaleY = 1;
        public float pivotX, pivotY;
        public PackageItem packageItem;
        // FairyGUI's display gear, from the view: shown only while this controller is on one of these pages.
        internal Controller gearController;
        internal string[] gearPages;

        public GComponent parent { get; internal set; }
        public DisplayObject displayObject { get; internal set; }
        public bool isDisposed { get; private set; }

        public EventListener onClick { get; private set; }
        public EventListener onTouchBegin { get; private set; }
        public EventListener onDragStart { get; private set; }
        public EventListener onDragMove { get; private set; }
        public EventListener onDragEnd { get; private set; }
        public EventListener onChanged { get; private set; }

        public GObject()
        {
            displayObject = new DisplayObject();
            onClick = new EventListener(this, "onClick");
            onTouchBegin = new EventListener(this, "onTouchBegin");
            onDragStart = new EventListener(this, "onDragStart");
            onDragMove = new EventListener(this, "onDragMove");
            onDragEnd = new EventListener(this, "onDragEnd");
            onChanged = new EventListener(this, "onChanged");
        }

        public bool enabled
        {
            get { return !grayed && touchable; }
            set { grayed = !value; touchable = value; }
        }

        public float x { get { return _x; } set { _x = value; } }
        public float y { get { return _y; } set { _y = value; } }
        public Vector2 xy { get { return new Vector2(_x, _y); } set { _x = value.x; _y = value.y; } }
        public Vector3 position { get { return new Vector3(_x, _y, 0); } set { _x = value.x; _y = value.y; } }
        public void SetXY(float xv, float yv) { _x = xv; _y = yv; }

        public float width { get { return _width; } set { _width = value; } }
        public float height { get { return _height; } set { _height = value; } }
        public Vector2 size { get { return new Vector2(_width, _height); } set { _width = value.x; _height = value.y; } }
        public void SetSize(float wv, float hv) { _width = wv; _height = hv; }

        public Vector2 scale { get { return new Vector2(scaleX, scaleY); } set { scaleX = value.x; scaleY = value.y; } }
        public void SetScale(float sx, float sy) { scaleX = sx; scaleY = sy; }
        public void SetPivot(float px, float py) { pivotX = px; pivotY = py; }

        public virtual string text { get { return _text; } set { _text = value; } }
        public virtual string icon { get { return _icon; } set { _icon = value; } }

        public string resourceURL
        {
            get
            {
                var pi = packageItem;
                return pi != null && pi.owner != null && pi.owner.GetItem(pi.name) == pi ? UIPackage.GetItemURL(pi.owner.name, pi.name) : null;
            }
        }

        public GComponent asCom { get { return this as GComponent; } }
        public GButton asButton { get { return this as GButton; } }
        public GLabel asLabel { get { return this as GLabel; } }
        public GProgressBar asProgress { get { return this as GProgressBar; } }
        public GTextField asTextField { get { return this as GTextField; } }
        public GRichTextField asRichTextField { get { return this as GRichTextField; } }
        public GTextInput asTextInput { get { return this as GTextInput; } }
        public GLoader asLoader { get { return this as GLoader; } }
        public GGraph asGraph { get { return this as GGraph; } }
        public GList asList { get { return this as GList; } }
        public GComboBox asComboBox { get { return this as GComboBox; } }
        public GImage asImage { get { return this as GImage; } }

        // Positions only: each ancestor's x/y (GRoot's included) is added.
        public Vector2 LocalToGlobal(Vector2 pt)
        {
            // Scale, rotation and pivot are ignored here. FairyGUI's LocalToGlobal applies each
            // ancestor's full transform.
            for (GObject o = this; o != null; o = o.parent)
                pt = new Vector2(pt.x + o._x, pt.y + o._y);
            return pt;
        }

        public Vector2 GlobalToLocal(Vector2 pt)
        {
            for (GObject o = this; o != null; o = o.parent)
                pt = new Vector2(pt.x - o._x, pt.y - o._y);
            return pt;
        }

        public void Center()
        {
            GObject r = (GObject)parent ?? GRoot.inst;
            SetXY((int)((r.width - _width) / 2), (int)((r.height - _height) / 2));
        }

        /// <summary>
        /// Only records the relation, which nothing here reads. Moving or resizing the target never
        /// moves or resizes this object, as FairyGUI's relations do.
        /// </summary>
        public void AddRelation(GObject target, RelationType relationType)
        {
            (_relations ?? (_relations = new List<KeyValuePair<GObject, RelationType>>())).Add(new KeyValuePair<GObject, RelationType>(target, relationType));
        }

        public void InvalidateBatchingState() { }

        public GTweener TweenMove(Vector2 endValue, float duration)
        {
            Vector2 s = xy;
            return GTween.Start(this, duration, t => xy = new Vector2(GTween.Lerp(s.x, endValue.x, t), GTween.Lerp(s.y, endValue.y, t)));
        }

        public GTweener TweenMoveX(float endValue, float duration)
        {
            float s = _x;
            return GTween.Start(this, duration, t => _x = GTween.Lerp(s, endValue, t));
        }

        public GTweener TweenMoveY(float endValue, float duration)
        {
            float s = _y;
            return GTween.Start(this, duration, t => _y = GTween.Lerp(s, endValue, t));
        }

        public GTweener TweenScale(Vector2 endValue, float duration)
        {
            Vector2 s = scale;
            return GTween.Start(this, duration, t => scale = new Vector2(GTween.Lerp(s.x, endValue.x, t), GTween.Lerp(s.y, endValue.y, t)));
        }

        public GTweener TweenResize(Vector2 endValue, float duration)
        {
            Vector2 s = size;
            return GTween.Start(this, duration, t => size = new Vector2(GTween.Lerp(s.x, endValue.x, t), GTween.Lerp(s.y, endValue.y, t)));
        }

        public GTweener TweenRotate(float endValue, float duration)
        {
            float s = rotation;
            return GTween.Start(this, duration, t => rotation = GTween.Lerp(s, endValue, t));
        }

        public void RemoveFromParent()
        {
            parent?.RemoveChild(this);
        }

        // Harmless when repeated; from a finalizer it does nothing.
        public virtual void Dispose()
        {
            if (isDisposed || Stage.OffMain)
                return;
            isDisposed = true;
            RemoveFromParent();
            displayObject.Dispose();
        }

        // On screen: visible, and its display gear (if any) is on one of its pages.
        public bool shown
        {
            get { return visible && (gearController == null || System.Array.IndexOf(gearPages, gearController.selectedPage) >= 0); }
        }

        // For the host and tests: false when this or an ancestor is hidden, disabled, untouchable or disposed.
        public bool canClick
        {
            get
            {
                for (GObject o = this; o != null; o = o.parent)
                    if (o.isDisposed || !o.shown || !o.touchable)
                        return false;
                return true;
            }
        }

        // A tap: onTouchBegin then onClick, each bubbling up the parents; a check/radio button
        // toggles first; a list reports its clicked item through onClickItem.
        public bool Click()
        {
            if (!canClick)
                return false;
            Stage.inst.touchPosition = LocalToGlobal(new Vector2(_width / 2, _height / 2));
            for (GObject o = this; o != null; o = o.parent)
                o.onTouchBegin.Call();
            (this as GButton)?.ToggleByClick();
            (this as GComboBox)?.ShowDropdown();
            for (GObject o = this; o != null; o = o.parent)
            {
                o.onClick.Call();
                (o.parent as GList)?.ItemClicked(o);
            }
            return true;
        }

        // A drag of a draggable object: start, move its origin onto globalTo, end.
        public bool Drag(Vector2 globalTo)
        {
            if (!draggable || !canClick)
                return false;
            Stage.inst.touchPosition = LocalToGlobal(Vector2.zero);
            onDragStart.Call();
            xy = parent != null ? parent.GlobalToLocal(globalTo) : globalTo;
            Stage.inst.touchPosition = globalTo;
            onDragMove.Call();
            onDragEnd.Call();
            return true;
        }
    }
}
