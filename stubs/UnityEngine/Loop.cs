// Stand-in for the Unity engine (UnityEngine): the frame loop (EngineLoop), Time, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // What Unity's player loop does, driven by the host and the tests.
    public static class EngineLoop
    {
        static string resRoot, dataPath;
        public static string resourcesRoot
        {
            get { return resRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { resRoot = value; Resources.ClearCache(); }
        }
        // Changing the folder drops the PlayerPrefs held in memory; they are read again from the new folder.
        public static string persistentDataPath
        {
            get { return dataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin"); }
            set { dataPath = value; PlayerPrefs.Unload(); }
        }
        public static event Action onQuit;
        // Raised when a scene load ends (old objects gone), so the host or a test can build that scene's objects.
        public static event Action<string> onSceneLoaded;
        public static Vector3 mousePosition { get; set; }
        public static int frameCount { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(AsyncOperation op, string name)> pendingScenes = new List<(AsyncOperation, string)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool inStep, inEndOfFrame;

        internal static double time => Time.now;
        internal static void Quit() => onQuit?.Invoke();

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Messages.Call(mb, Messages.Of(mb).focus, focus);
        }

        public static void Advance(float seconds, float frame = 0.05f)
        {
            int n = (int)Math.Floor(seconds / frame + 1e-6);
            for (int i = 0; i < n; i++) Step(frame);
            double rest = seconds - (double)n * frame;
            if (rest > 1e-6) Step((float)rest);
        }

        public static void Step(float deltaTime)
        {
            if (inStep) throw new InvalidOperationException("EngineLoop.Step is already running");
            inStep = true;
            try
            {
                frameCount++;
                // Unlike Unity, which caps Time.deltaTime at Time.maximumDeltaTime, this stub uses
                // the frame length passed in without any cap and only scales it by timeScale. The
                // fixed-step loop below has no cap either, so Step(1) with the default
                // fixedDeltaTime of 0.02 runs 50 FixedUpdate rounds in one frame.
                Time.dt = deltaTime * Time.timeScale;
                Time.now += Time.dt;
                Time.udt = deltaTime;
                Time.unscaledNow += deltaTime;

                LoadScenes();
                RunStarts();
                RunFixedUpdates();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (Ticks(mb)) Messages.Call(mb, Messages.Of(mb).update);
                RunCoroutines(c => c.kind == WaitKind.Frame && frameCount >= c.readyFrame
                    || c.kind == WaitKind.Seconds && frameCount >= c.readyFrame && Time.now >= c.until - 1e-5
                    || c.kind == WaitKind.Async && frameCount >= c.readyFrame && ((AsyncOperation)c.wait).isDone
                    || c.kind == WaitKind.Child && ((Coroutine)c.wait).done);
                RunInvokes();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (Ticks(mb)) Messages.Call(mb, Messages.Of(mb).lateUpdate);
                inEndOfFrame = true;
                RunCoroutines(c => c.kind == WaitKind.EndOfFrame && frameCount >= c.readyFrame);
                RunDestroys();
            }
            finally
            {
                inStep = inEndOfFrame = false;
                keysDown.Clear();
            }
        }

        static bool Ticks(MonoBehaviour mb) => !mb.destroyed && mb.started && mb.isActiveAndEnabled;

        static void LoadScenes()
        {
            var loads = pendingScenes.ToArray();
            pendingScenes.Clear();
            foreach (var (op, name) in loads)
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentT == null && !go.keepOnLoad) Lifecycle.DestroyNow(go);
                if (onSceneLoaded == null)
                    Debug.LogError("Scene '" + name + "' has not been added to the build settings (scenes are not written): it loads with no objects.");
                try { onSceneLoaded?.Invoke(name); }
                catch (Exception ex) { Debug.LogException(ex); }
                op.doneFrame = frameCount;
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10 && pendingStart.Count > 0; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                    if (!mb.isActiveAndEnabled) continue;
                    pendingStart.Remove(mb);
                    mb.startQueued = false;
                    mb.started = any = true;
                    Messages.Call(mb, Messages.Of(mb).start);
                }
                if (!any) break;
            }
        }

        static void RunFixedUpdates()
        {
            double frameNow = Time.now;
            float frameDt = Time.dt;
            try
            {
                while (Time.fixedDeltaTime > 0 && Time.fixedNow + Time.fixedDeltaTime <= frameNow + 1e-6)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.now = Time.fixedNow;
                    Time.dt = Time.fixedDeltaTime;
                    foreach (MonoBehaviour mb in behaviours.ToArray())
                        if (Ticks(mb)) Messages.Call(mb, Messages.Of(mb).fixedUpdate);
                }
            }
            finally { Time.now = frameNow; Time.dt = frameDt; }
        }

        static void RunDestroys()
        {
            foreach (var item in pendingDestroy.ToArray())
            {
                if (item.due > Time.now + 1e-5) continue;
                pendingDestroy.Remove(item);
                Lifecycle.DestroyNow(item.obj);
            }
        }

        // Destroys every object and forgets all engine state: a fresh start for tests.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null) Lifecycle.DestroyNow(go);
            objects.Clear(); behaviours.Clear(); pendingStart.Clear(); pendingDestroy.Clear();
            coroutines.Clear(); invokes.Clear(); pendingScenes.Clear(); keysDown.Clear();
            frameCount = 0;
            Time.now = Time.unscaledNow = Time.fixedNow = 0;
            Time.dt = Time.udt = 0;
            Time.timeScale = 1;
            mousePosition = Vector3.zero;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Debug.unityLogger.logEnabled = true;
            PlayerPrefs.Unload();
            Resources.ClearCache();
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.destroyed || !mb.gameObject.activeInHierarchy || !mb.gameObject.inScene)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Run(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines) if (c.owner == mb) c.done = true;
        }

        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && ready(c)) Run(c);
            coroutines.RemoveAll(c => c.done);
        }

        static void Run(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    foreach (Coroutine w in coroutines.ToArray())
                        if (!w.done && w.kind == WaitKind.Child && w.wait == c) Run(w);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator e) { c.stack.Push(e); continue; }
                c.wait = y;
                c.readyFrame = frameCount + 1;
                switch (y)
                {
                    case WaitForSeconds w: c.kind = WaitKind.Seconds; c.until = Time.now + w.seconds; break;
                    case WaitForEndOfFrame _:
                        c.kind = WaitKind.EndOfFrame;
                        if (inStep && !inEndOfFrame) c.readyFrame = frameCount;
                        break;
                    case AsyncOperation _: c.kind = WaitKind.Async; break;
                    case Coroutine _: c.kind = WaitKind.Child; break;
                    default: c.kind = WaitKind.Frame; break;
                }
                return;
            }
        }

        // Invoke

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
        {
            MethodInfo m = Messages.Find(mb.GetType(), name);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new Invocation { owner = mb, name = name, method = m, due = Time.now + delay, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.now < i.due - 1e-5) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                Messages.Call(i.owner, i.method);
            }
        }
    }

    sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string name;
        internal MethodInfo method;
        internal double due;
        internal float rate;
    }

    enum WaitKind { Frame, Seconds, EndOfFrame, Async, Child }

    public static class Time
    {
        internal static double now, unscaledNow, fixedNow;
        internal static float dt, udt;
        static float scale = 1;

        public static float time => (float)now;
        public static float deltaTime => dt;
        public static float unscaledDeltaTime => udt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => EngineLoop.frameCount;
        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0) throw new ArgumentException("Time.timeScale cannot be negative"); scale = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.coroutines) if (c.owner == this && c.root == routine) c.done = true;
        }

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, 0);
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
        public bool IsInvoking() => EngineLoop.invokes.Any(i => i.owner == this);
        public bool IsInvoking(string methodName) => EngineLoop.invokes.Any(i => i.owner == this && i.name == methodName);

    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal WaitKind kind;
        internal int readyFrame;
        internal double until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // Unity's WaitForSecondsRealtime reads the wall clock (Time.realtimeSinceStartup).
                // This stub instead waits on Time.unscaledNow, which grows only when
                // EngineLoop.Step runs. Real time passing between steps therefore never ends the
                // wait, and Advance(1) ends a one-second wait however fast it runs.
                if (until < 0) until = Time.unscaledNow + waitTime;
                if (Time.unscaledNow < until - 1e-5) return true;
                until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int doneFrame = int.MaxValue;
        public virtual bool isDone => EngineLoop.frameCount >= doneFrame;
        /// <summary>
        /// In this stub progress is only 0 or 1, flipping in the frame the load finishes. Unity's
        /// progress also passes through values in between while a load is under way.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }
}
