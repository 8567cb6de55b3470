// Stand-in for FairyGUI: components (children, controllers, transitions, scroll pane) and the root.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void PlayCompleteCallback();

    public class GComponent : GObject
    {
        readonly List<GObject> _children = new List<GObject>();
        public readonly List<Controller> controllers = new List<Controller>();
        public readonly List<Transition> transitions = new List<Transition>();
        public bool opaque;
        public bool fairyBatching;

        public ScrollPane scrollPane { get; protected set; }
        public int numChildren { get { return _children.Count; } }

        public GObject GetChild(string name)
        {
            foreach (var c in _children)
                if (c.name == name)
                    return c;
            return null;
        }

        public GObject GetChildAt(int index)
        {
            // An out-of-range index gives null here, where FairyGUI throws.
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public GObject[] GetChildren() { return _children.ToArray(); }
        public int GetChildIndex(GObject child) { return _children.IndexOf(child); }

        public GObject AddChild(GObject child) { return AddChildAt(child, _children.Count); }

        public GObject AddChildAt(GObject child, int index)
        {
            if (child == null || child == this)
                return child;
            if (child.parent == this)
            {
                SetChildIndex(child, index);
                return child;
            }
            child.RemoveFromParent();
            // An out-of-range index is clamped, where FairyGUI throws.
            _children.Insert(System.Math.Clamp(index, 0, _children.Count), child);
            child.parent = this;
            return child;
        }

        public void SetChildIndex(GObject child, int index)
        {
            // A non-child is silently ignored, where FairyGUI throws an ArgumentException.
            if (!_children.Remove(child))
                return;
            _children.Insert(System.Math.Clamp(index, 0, _children.Count), child);
        }

        // Puts the child just before the one that is now at index.
        public void SetChildIndexBefore(GObject child, int index)
        {
            GObject before = GetChildAt(index);
            if (before == child || !_children.Remove(child))
                return;
            _children.Insert(before == null ? _children.Count : _children.IndexOf(before), child);
        }

        public GObject RemoveChild(GObject child, bool dispose = false)
        {
            if (child != null && _children.Remove(child))
            {
                child.parent = null;
                if (dispose)
                    child.Dispose();
            }
            return child;
        }

        public GObject RemoveChildAt(int index, bool dispose = false)
        {
            return RemoveChild(GetChildAt(index), dispose);
        }

        public void RemoveChildren(int beginIndex = 0, int endIndex = -1, bool dispose = false)
        {
            if (endIndex < 0 || endIndex >= _children.Count)
                endIndex = _children.Count - 1;
            for (int i = beginIndex; i <= endIndex; i++)
                RemoveChildAt(beginIndex, dispose);
        }

        public Controller GetController(string name)
        {
            return controllers.Find(c => c.name == name);
        }

        public Transition GetTransition(string name)
        {
            return transitions.Find(t => t.name == name);
        }

        public override void Dispose()
        {
            if (isDisposed || Stage.OffMain)
                return;
            foreach (var t in transitions)
                t.Stop();
            base.Dispose();
            foreach (var c in _children.ToArray())
                c.Dispose();
        }
    }

    public class Controller
    {
        int _selectedIndex;
        public string name;
        public GComponent parent;
        public readonly List<string> pages = new List<string>();
        public EventListener onChanged { get; private set; }

        public Controller()
        {
            onChanged = new EventListener(this, "onChanged");
        }

        // Raises onChanged only when the index changes.
        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value == _selectedIndex)
                    return;
                SetSelectedIndex(value);
                onChanged.Call();
            }
        }

        public string selectedPage
        {
            get { return _selectedIndex >= 0 && _selectedIndex < pages.Count ? pages[_selectedIndex] : null; }
            set { int i = pages.IndexOf(value); if (i >= 0) selectedIndex = i; }
        }

        // Sets the index without raising onChanged.
        public void SetSelectedIndex(int value)
        {
            // An index past the last page, or below -1, is only logged and is still kept.
            // FairyGUI's controller throws for an index past the last page.
            if (value < -1 || value >= pages.Count)
                Debug.LogWarning("Controller " + name + " of " + parent?.name + " has no page " + value);
            _selectedIndex = value;
        }
    }

    public class Transition
    {
        GTweener _tweener;
        PlayCompleteCallback _onComplete;
        public string name;
        public float duration;

        public bool playing { get { return _tweener != null && !_tweener.done; } }

        public void Play() { Play(null); }

        // Ends after its duration on a later frame, then calls onComplete.
        public void Play(PlayCompleteCallback onComplete)
        {
            Stop();
            _onComplete = onComplete;
            GTweener t = null;
            t = GTween.Start(this, duration, v => { }).OnComplete(() =>
            {
                if (_tweener != t)
                    return;
                _tweener = null;
                var cb = _onComplete;
                _onComplete = null;
                cb?.Invoke();
            });
            _tweener = t;
        }

        // Stops without calling the completion callback.
        public void Stop()
        {
            if (!playing || Stage.OffMain)
                return;
            _tweener.Kill();
            _tweener = null;
            _onComplete = null;
        }
    }

    public class ScrollPane
    {
        public float posX;
        public EventListener onScroll { get; private set; }

        public ScrollPane()
        {
            onScroll = new EventListener(this, "onScroll");
        }
    }

    public class GRoot : GComponent
    {
        static GRoot _inst;

        public static GRoot inst
        {
            get
            {
                if (_inst == null)
                    _inst = new GRoot { name = "GRoot" };
                return _inst;
            }
        }

        public void SetContentScaleFactor(int designResolutionX, int designResolutionY, UIContentScaler.ScreenMatchMode screenMatchMode = UIContentScaler.ScreenMatchMode.MatchWidthOrHeight)
        {
            // Sets the root to the design resolution whatever the match mode. FairyGUI scales
            // content to the real screen, so there the root's size follows the screen's aspect.
            SetSize(designResolutionX, designResolutionY);
        }
    }
}
