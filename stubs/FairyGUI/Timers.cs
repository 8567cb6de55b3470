// Stand-in for FairyGUI: timers run from the stage's frame in unscaled seconds.
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void TimerCallback(object param);

    public class Timers
    {
        class Entry
        {
            public TimerCallback callback;
            public float interval;
            public int repeat;
            public int count;
            public object param;
            public double elapsed;
            public bool removed;
        }

        static Timers _inst;
        readonly List<Entry> _items = new List<Entry>();

        public static Timers inst { get { return _inst ?? (_inst = new Timers()); } }

        // repeat <= 0 runs forever; adding an equal callback again updates it.
        public void Add(float interval, int repeat, TimerCallback callback, object callbackParam = null)
        {
            if (callback == null)
                return;
            Stage.EnsureClock();
            lock (_items)
            {
                Entry e = Find(callback);
                if (e == null)
                {
                    e = new Entry { callback = callback };
                    _items.Add(e);
                }
                e.interval = interval;
                e.repeat = repeat;
                e.param = callbackParam;
                e.elapsed = 0;
                e.count = 0;
            }
        }

        public void AddUpdate(TimerCallback callback, object callbackParam = null)
        {
            Add(0, 0, callback, callbackParam);
        }

        public bool Exists(TimerCallback callback)
        {
            lock (_items)
                return Find(callback) != null;
        }

        public void Remove(TimerCallback callback)
        {
            if (callback == null || Stage.OffMain)
                return;
            lock (_items)
            {
                Entry e = Find(callback);
                if (e != null)
                {
                    e.removed = true;
                    _items.Remove(e);
                }
            }
        }

        internal void Clear()
        {
            lock (_items)
            {
                foreach (var e in _items)
                    e.removed = true;
                _items.Clear();
            }
        }

        Entry Find(TimerCallback callback)
        {
            foreach (var e in _items)
                if (e.callback.Equals(callback))
                    return e;
            return null;
        }

        internal void Update(float dt)
        {
            Entry[] pass;
            lock (_items)
                pass = _items.ToArray();
            foreach (var e in pass)
            {
                if (e.removed)
                    continue;
                e.elapsed += dt;
                if (e.elapsed + 1e-4 < e.interval)
                    continue;
                e.elapsed = e.elapsed - e.interval;
                if (e.elapsed < 0 || e.elapsed >= e.interval)
                    e.elapsed = 0;
                if (e.repeat > 0 && ++e.count >= e.repeat)
                    Remove(e.callback);
                try { e.callback(e.param); }
                catch (System.Exception ex) { Stage.Log(ex); }
            }
        }
    }
}
