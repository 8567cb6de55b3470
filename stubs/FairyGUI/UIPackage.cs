// Stand-in for FairyGUI: packages read from the project's plain XML view file (Resources/UI/<name>.xml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace FairyGUI.Utils
{
    public class XML
    {
        public readonly XmlElement element;

        public XML(string text)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(text);
            element = doc.DocumentElement;
        }
    }
}

namespace FairyGUI
{
    using FairyGUI.Utils;

    public enum PackageItemType { Image, MovieClip, Sound, Component, Misc }

    public class PackageItem
    {
        public string name;
        public UIPackage owner;
        public PackageItemType type;
        public bool translated;
        internal XmlElement xml;
    }

    public class UIPackage
    {
        static readonly List<UIPackage> _packages = new List<UIPackage>();
        static int _depth;
        internal static XML strings;
        readonly List<PackageItem> _items = new List<PackageItem>();

        public string name { get; private set; }

        public static UIPackage GetByName(string name)
        {
            return _packages.Find(p => p.name == name);
        }

        public static List<UIPackage> GetPackages() { return new List<UIPackage>(_packages); }
        public List<PackageItem> GetItems() { return new List<PackageItem>(_items); }
        /// <summary>
        /// Only stores the source; FairyGUI loads the translated strings from it and applies them
        /// to packages added later.
        /// </summary>
        public static void SetStringsSource(XML source) { strings = source; }

        // Reads the TextAsset at assetPath; the package is kept by its name attribute.
        public static UIPackage AddPackage(string assetPath)
        {
            // FairyGUI reads a binary package description at this point; here the asset's text is
            // parsed as XML, and packages and items are known only by their names.
            var asset = Resources.Load<TextAsset>(assetPath);
            if (asset == null)
            {
                Debug.LogError("FairyGUI: package not found: " + assetPath);
                return null;
            }
            XmlElement root;
            try { root = new XML(asset.text).element; }
            catch (XmlException e)
            {
                Debug.LogError("FairyGUI: bad package " + assetPath + ": " + e.Message);
                return null;
            }
            string pkgName = root.GetAttribute("name");
            if (pkgName == "")
                pkgName = System.IO.Path.GetFileName(assetPath);
            UIPackage pkg = GetByName(pkgName);
            if (pkg != null)
                return pkg;
            pkg = new UIPackage { name = pkgName };
            foreach (XmlNode n in root.ChildNodes)
                if (n is XmlElement el && pkg.GetItem(el.GetAttribute("name")) == null)
                    pkg._items.Add(new PackageItem { name = el.GetAttribute("name"), owner = pkg, type = ItemType(el.Name), xml = el });
            _packages.Add(pkg);
            return pkg;
        }

        public PackageItem GetItem(string itemName)
        {
            return _items.Find(i => i.name == itemName);
        }

        public static string GetItemURL(string pkgName, string resName)
        {
            // Only joins the strings, so a missing package or item still gives a URL; FairyGUI
            // looks both up, returns null when either is missing and builds the URL from their
            // ids.
            return "ui://" + pkgName + "/" + resName;
        }

        public static PackageItem GetItemByURL(string url)
        {
            if (url == null || !url.StartsWith("ui://"))
                return null;
            int slash = url.IndexOf('/', 5);
            return slash < 0 ? null : GetByName(url.Substring(5, slash - 5))?.GetItem(url.Substring(slash + 1));
        }

        /// <summary>
        /// Always null here; FairyGUI loads and returns the item's asset, such as a texture or an
        /// audio clip.
        /// </summary>
        public static object GetItemAsset(string pkgName, string resName) { return null; }

        public static GObject CreateObject(string pkgName, string resName)
        {
            UIPackage pkg = GetByName(pkgName);
            if (pkg == null)
            {
                Debug.LogError("FairyGUI: no package " + pkgName);
                return null;
            }
            return pkg.CreateObject(resName);
        }

        public static GObject CreateObjectFromURL(string url)
        {
            PackageItem pi = GetItemByURL(url);
            if (pi == null)
            {
                Debug.LogError("FairyGUI: no item " + url);
                return null;
            }
            return pi.owner.CreateObject(pi.name);
        }

        public GObject CreateObject(string resName)
        {
            PackageItem pi = GetItem(resName);
            if (pi == null)
            {
                Debug.LogError("FairyGUI: no item " + resName + " in package " + name);
                return null;
            }
            return Build(pi.xml, pi);
        }

        static PackageItemType ItemType(string element)
        {
            switch (element)
            {
                case "image": return PackageItemType.Image;
                case "movieclip": return PackageItemType.MovieClip;
                default: return NewObject(element) is GComponent ? PackageItemType.Component : PackageItemType.Misc;
            }
        }

        static GObject NewObject(string element)
        {
            switch (element)
            {
                case "component": return new GComponent();
                case "button": return new GButton();
                case "label": return new GLabel();
                case "text": return new GTextField();
                case "richtext": return new GRichTextField();
                case "textinput": return new GTextInput();
                case "combobox": return new GComboBox();
                case "list": return new GList();
                case "loader": return new GLoader();
                case "progress": return new GProgressBar();
                case "graph": return new GGraph();
                case "image": return new GImage();
                case "group": return new GGroup();
                case "movieclip": return new GMovieClip();
                default: return null;
            }
        }

        // Builds el; src="Item" takes that top-level item's content, the element's own attributes winning.
        GObject Build(XmlElement el, PackageItem pi)
        {
            GObject obj = NewObject(el.Name);
            if (obj == null || _depth > 32)
            {
                Debug.LogWarning("FairyGUI: cannot build <" + el.Name + " name=\"" + el.GetAttribute("name") + "\"> in " + name);
                return null;
            }
            _depth++;
            try { Fill(obj, el, pi); }
            finally { _depth--; }
            return obj;
        }

        void Fill(GObject obj, XmlElement el, PackageItem pi)
        {
            XmlElement content = el;
            string src = el.GetAttribute("src");
            if (obj is GLoader loader)
                loader.url = src != "" ? GetItemURL(name, src) : (el.HasAttribute("url") ? el.GetAttribute("url") : null);
            else if (src != "")
            {
                PackageItem srcItem = GetItem(src);
                if (srcItem == null)
                    Debug.LogWarning("FairyGUI: no item " + src + " for src in " + name);
                else
                {
                    content = srcItem.xml;
                    pi = srcItem;
                }
            }
            Func<string, string> attr = k => el.HasAttribute(k) ? el.GetAttribute(k) : content.GetAttribute(k);
            if (pi == null && obj is GComponent)
                pi = new PackageItem { name = el.GetAttribute("name"), owner = this, type = PackageItemType.Component, xml = el };
            obj.packageItem = pi;
            obj.name = el.GetAttribute("name");
            obj.displayObject.name = obj.name;
            obj.SetXY(Num(attr("x")), Num(attr("y")));
            obj.SetSize(Num(attr("width")), Num(attr("height")));
            obj.visible = attr("visible") != "false";
            if (obj is GList list && attr("item") != "")
                list.defaultItem = GetItemURL(name, attr("item"));
            if (obj is GButton button)
                button.mode = attr("mode") == "check" ? ButtonMode.Check : attr("mode") == "radio" ? ButtonMode.Radio : ButtonMode.Common;
            var comp = obj as GComponent;
            if (comp == null)
                return;
            foreach (XmlNode n in content.ChildNodes)
            {
                if (!(n is XmlElement c))
                    continue;
                if (c.Name == "controller")
                {
                    var ctrl = new Controller { name = c.GetAttribute("name"), parent = comp };
                    string pages = c.GetAttribute("pages");
                    if (int.TryParse(pages, out int count))
                        for (int i = 0; i < count; i++)
                            ctrl.pages.Add(i.ToString());
                    else if (pages != "")
                        ctrl.pages.AddRange(pages.Split(','));
                    if (c.HasAttribute("selected"))
                        ctrl.SetSelectedIndex((int)Num(c.GetAttribute("selected")));
                    comp.controllers.Add(ctrl);
                }
                else if (c.Name == "transition")
                    comp.transitions.Add(new Transition { name = c.GetAttribute("name"), duration = Num(c.GetAttribute("duration")) });
                else if (c.Name != "gearDisplay")
                {
                    GObject child = Build(c, null);
                    if (child != null)
                        comp.AddChild(child);
                    // <gearDisplay controller="NAME" pages="ID,ID"/> inside a child: it shows only on those pages of this component's controller.
                    XmlElement gear = c["gearDisplay"];
                    if (child != null && gear != null)
                    {
                        child.gearController = comp.GetController(gear.GetAttribute("controller"));
                        child.gearPages = gear.GetAttribute("pages").Split(',');
                        if (child.gearController == null)
                            Debug.LogWarning("FairyGUI: no controller " + gear.GetAttribute("controller") + " for the gear of " + child.name + " in " + comp.name);
                    }
                    // A tab: controller="NAME" page="ID" selects that page of this component's controller on a click.
                    if (child is GButton tab && c.HasAttribute("controller"))
                    {
                        tab.relatedController = comp.GetController(c.GetAttribute("controller"));
                        tab.relatedPageId = c.GetAttribute("page");
                    }
                }
            }
        }

        static float Num(string s)
        {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;
        }
    }
}
