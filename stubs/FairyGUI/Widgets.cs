// Stand-in for FairyGUI: buttons, labels, texts, combo boxes, progress bars, loaders, graphs, images.
using System;
using UnityEngine;

namespace FairyGUI
{
    public enum ButtonMode { Common, Check, Radio }
    public enum FillType { None, Scale, ScaleMatchHeight, ScaleMatchWidth, ScaleFree, ScaleNoBorder }

    public class GLabel : GComponent
    {
        public string title;
        public override string text { get { return title; } set { title = value; } }
    }

    public class GButton : GComponent
    {
        bool _selected;
        public string title;
        public ButtonMode mode;
        public Controller relatedController;
        public string relatedPageId;
        public override string text { get { return title; } set { title = value; } }

        // Shown through the button's own controller "button" (page 1 = selected), as in FairyGUI.
        public bool selected
        {
            get { return _selected; }
            set
            {
                // A Common button also keeps the value and drives its "button" controller here;
                // FairyGUI ignores setting selected on a Common button.
                _selected = value;
                Controller c = GetController("button");
                if (c != null)
                    c.selectedIndex = value ? 1 : 0;
            }
        }

        internal void ToggleByClick()
        {
            if (mode == ButtonMode.Check || (mode == ButtonMode.Radio && !selected))
            {
                selected = !selected;
                onChanged.Call();
            }
            if (relatedController != null)
                relatedController.selectedPage = relatedPageId;
        }
    }

    public class GTextField : GObject
    {
        public Color color = Color.black;
    }

    public class GRichTextField : GTextField { }

    public class GTextInput : GTextField { }

    public class GComboBox : GComponent
    {
        string[] _items = new string[0];
        public string[] values = new string[0];
        public int selectedIndex = -1;

        public string[] items
        {
            get { return _items; }
            set
            {
                _items = value ?? new string[0];
                // An index past the new end becomes -1 and then 0 here; FairyGUI moves it to the
                // last item instead.
                if (selectedIndex >= _items.Length)
                    selectedIndex = -1;
                if (selectedIndex < 0 && _items.Length > 0)
                    selectedIndex = 0;
            }
        }

        public string value
        {
            get { return selectedIndex >= 0 && selectedIndex < values.Length ? values[selectedIndex] : null; }
            set { selectedIndex = Array.IndexOf(values, value); }
        }

        public override string text
        {
            get { return selectedIndex >= 0 && selectedIndex < _items.Length ? _items[selectedIndex] : null; }
            set { selectedIndex = Array.IndexOf(_items, value); }
        }

        // A tap shows the dropdown on the root: a list of the items; a tap on one selects it.
        internal void ShowDropdown()
        {
            GRoot.inst.GetChild("dropdown")?.Dispose();
            GComponent dropdown = new GComponent { name = "dropdown" };
            GList list = new GList { name = "list" };
            foreach (string item in _items)
                list.AddChild(new GButton { title = item });
            list.onClickItem.Add(() =>
            {
                dropdown.Dispose();
                selectedIndex = list.selectedIndex;
                onChanged.Call();
            });
            dropdown.AddChild(list);
            GRoot.inst.AddChild(dropdown);
        }
    }

    public class GProgressBar : GComponent
    {
        public double min;
        public double max = 100;
        public double value;
    }

    public class GLoader : GObject
    {
        string _url;
        public FillType fill;
        public GComponent component { get; private set; }

        // A URL naming a component item of a package builds that component.
        public string url
        {
            get { return _url; }
            set
            {
                if (_url == value)
                    return;
                _url = value;
                component?.Dispose();
                component = null;
                PackageItem pi = string.IsNullOrEmpty(value) ? null : UIPackage.GetItemByURL(value);
                // Only component items are built; an image or movie clip URL leaves the loader
                // showing nothing, where FairyGUI would load that content.
                if (pi != null && pi.type == PackageItemType.Component)
                    component = UIPackage.CreateObjectFromURL(value)?.asCom;
            }
        }

        public override string icon { get { return url; } set { url = value; } }

        public override void Dispose()
        {
            if (isDisposed || Stage.OffMain)
                return;
            base.Dispose();
            component?.Dispose();
        }
    }

    public class Shape
    {
        public float lineSize;
        public Color lineColor;
        public Color fillColor;

        public void DrawRect(float lineSize, Color lineColor, Color fillColor)
        {
            this.lineSize = lineSize;
            this.lineColor = lineColor;
            this.fillColor = fillColor;
        }
    }

    public class GGraph : GObject
    {
        public Color color = Color.white;
        public readonly Shape shape = new Shape();

        // The given object becomes this graph's display object (null: an empty one).
        public void SetNativeObject(DisplayObject obj)
        {
            displayObject = obj ?? new DisplayObject();
        }
    }

    public class GImage : GObject
    {
        public float fillAmount = 1;
    }

    public class GMovieClip : GObject
    {
        public bool playing = true;
        public int frame;
    }

    public class GGroup : GObject { }
}
