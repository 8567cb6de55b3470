// Stand-in for FairyGUI: event listeners and the context handed to them.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);

    /// <summary>
    /// Carries only sender, data and type. FairyGUI's EventContext also has inputEvent, initiator,
    /// StopPropagation and PreventDefault.
    /// </summary>
    public class EventContext
    {
        public object sender;
        public object data;
        public string type;
    }

    public class EventListener
    {
        readonly List<Delegate> _callbacks = new List<Delegate>();
        readonly object _owner;
        readonly string _type;

        public EventListener(object owner, string type)
        {
            _owner = owner;
            _type = type;
        }

        public void Add(EventCallback0 callback) { AddDelegate(callback); }
        public void Add(EventCallback1 callback) { AddDelegate(callback); }
        public void Remove(EventCallback0 callback) { _callbacks.Remove(callback); }
        public void Remove(EventCallback1 callback) { _callbacks.Remove(callback); }
        public void Set(EventCallback0 callback) { _callbacks.Clear(); AddDelegate(callback); }
        public void Set(EventCallback1 callback) { _callbacks.Clear(); AddDelegate(callback); }
        public void Clear() { _callbacks.Clear(); }

        void AddDelegate(Delegate callback)
        {
            if (callback != null && !_callbacks.Contains(callback))
                _callbacks.Add(callback);
        }

        public bool Call() { return Call(null); }

        // Runs every listener; one that throws is logged and the others still run.
        public bool Call(object data)
        {
            if (_callbacks.Count == 0)
                return false;
            var context = new EventContext { sender = _owner, data = data, type = _type };
            // Listeners run in the order they were added, with both kinds mixed. FairyGUI runs
            // every one-argument listener before the no-argument ones.
            foreach (var d in _callbacks.ToArray())
            {
                try
                {
                    if (d is EventCallback1 c1)
                        c1(context);
                    else
                        ((EventCallback0)d)();
                }
                catch (Exception e) { Stage.Log(e); }
            }
            return true;
        }
    }

    public class SwipeGesture
    {
        public GObject host;
        public EventListener onBegin;
        public EventListener onMove;
        public EventListener onEnd;

        public SwipeGesture(GObject host)
        {
            this.host = host;
            onBegin = new EventListener(this, "onSwipeBegin");
            onMove = new EventListener(this, "onSwipeMove");
            onEnd = new EventListener(this, "onSwipeEnd");
        }
    }
}
