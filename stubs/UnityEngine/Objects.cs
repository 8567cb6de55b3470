// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and their lifecycle; draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = false;
            return o;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiator.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Instantiator.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiator.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Instantiator.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.pendingDestroy.Add((obj, EngineLoop.time + Math.Max(0, t)));
        }
        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Lifecycle.DestroyNow(obj, allowDestroyingAssets);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any GameObject gets the flag here, even a child. Unity keeps only root objects
            // across scene loads and warns for the others.
            if (go != null) go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                list.AddRange(go.comps.OfType<T>());
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeFlag = true, inScene, keepOnLoad;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool scene)
        {
            this.name = name;
            var tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            transform = tr;
            if (scene) { inScene = true; EngineLoop.objects.Add(this); }
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, and null becomes "Untagged". Unity throws for a tag that is
        /// not defined in the tag manager.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is stored here, while Unity allows only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (transform.parentT == null || transform.parentT.go.activeInHierarchy);
        public bool CompareTag(string t) => tagName == t;

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            var before = Lifecycle.ActiveStates(this);
            activeFlag = value;
            Lifecycle.ApplyActiveChanges(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (inScene) Lifecycle.Added(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in comps) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool inactive, List<T> list)
        {
            if (!inactive && !t.go.activeInHierarchy) return;
            list.AddRange(t.go.comps.OfType<T>());
            foreach (Transform k in t.kids.ToArray()) Collect(k, inactive, list);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                foreach (GameObject go in EngineLoop.objects)
                {
                    if (go.transform.parentT != null || go.name != parts[0] || !go.activeInHierarchy) continue;
                    Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
                return null;
            }
            return EngineLoop.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.objects.Where(go => go.tagName == tag && go.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get { return go?.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken, started, startQueued;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && !destroyed && go != null && go.inScene && awoken && go.activeInHierarchy)
                {
                    if (value) Lifecycle.Enable(mb); else Lifecycle.Disable(mb);
                }
            }
        }
        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        Vector3? eulerHint;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount => kids.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= kids.Count) throw new UnityException("Transform child out of bounds");
            return kids[index];
        }
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (ReferenceEquals(t, p)) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: a transform cannot be parented to itself or a child"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            var before = Lifecycle.ActiveStates(go);
            parentT?.kids.Remove(this);
            parentT = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Lifecycle.ApplyActiveChanges(before);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.kids.FirstOrDefault(k => k.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; eulerHint = null; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles
        {
            get { return eulerHint ?? lr.eulerAngles; }
            set { lr = Quaternion.Euler(value); eulerHint = value; }
        }
        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(t) : t;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => ApplyRotation(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo);
        void ApplyRotation(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    // Awake / OnEnable / OnDisable / OnDestroy and activation, for objects in the scene.
    static class Lifecycle
    {
        internal static List<(GameObject, bool)> ActiveStates(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            if (root.inScene) Walk(root.transform, list);
            return list;
        }
        static void Walk(Transform t, List<(GameObject, bool)> list)
        {
            list.Add((t.go, t.go.activeInHierarchy));
            foreach (Transform k in t.kids) Walk(k, list);
        }
        internal static void ApplyActiveChanges(List<(GameObject, bool)> before)
        {
            foreach (var (go, was) in before)
            {
                if (go.destroyed || go.activeInHierarchy == was) continue;
                foreach (Component c in go.comps.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (was)
                    {
                        if (mb.enabled && mb.awoken) Disable(mb);
                        EngineLoop.StopCoroutines(mb);
                    }
                    else Activate(mb);
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
                if (mb.go.activeInHierarchy) Activate(mb);
            }
        }
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, Messages.Of(mb).awake);
                if (mb.destroyed || !mb.go.activeInHierarchy) return;
            }
            if (mb.enabled) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb)
        {
            Messages.Call(mb, Messages.Of(mb).onEnable);
            if (!mb.started && !mb.startQueued && !mb.destroyed)
            {
                mb.startQueued = true;
                EngineLoop.pendingStart.Add(mb);
            }
        }
        internal static void Disable(MonoBehaviour mb) => Messages.Call(mb, Messages.Of(mb).onDisable);

        internal static void DestroyNow(Object obj, bool allowAssets = false)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.go;
            if (go != null && !go.inScene && !allowAssets)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (obj is GameObject g) DestroyTree(g);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + go.name + "'.");
            else if (obj is Component c) { DestroyComponent(c, true); c.go.comps.Remove(c); }
            else obj.destroyed = true;
        }
        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.comps.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && active) Disable(mb);
            foreach (Component c in go.comps.ToArray()) DestroyComponent(c, false);
            foreach (Transform k in go.transform.kids.ToArray()) DestroyTree(k.go);
            go.transform.parentT?.kids.Remove(go.transform);
            go.transform.parentT = null;
            go.destroyed = true;
            EngineLoop.objects.Remove(go);
        }
        static void DestroyComponent(Component c, bool disable)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (disable && mb.awoken && mb.enabled && mb.go.activeInHierarchy) Disable(mb);
                if (mb.awoken) Messages.Call(mb, Messages.Of(mb).onDestroy);
                EngineLoop.StopCoroutines(mb);
                EngineLoop.invokes.RemoveAll(i => i.owner == mb);
                EngineLoop.behaviours.Remove(mb);
            }
            c.destroyed = true;
        }
    }

    // The message methods of a MonoBehaviour type, found by reflection (instance methods of any access).
    sealed class Messages
    {
        internal MethodInfo awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy, focus;
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        internal static Messages Of(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            if (cache.TryGetValue(t, out Messages m)) return m;
            m = new Messages
            {
                awake = Find(t, "Awake"), onEnable = Find(t, "OnEnable"), start = Find(t, "Start"),
                update = Find(t, "Update"), fixedUpdate = Find(t, "FixedUpdate"), lateUpdate = Find(t, "LateUpdate"),
                onDisable = Find(t, "OnDisable"), onDestroy = Find(t, "OnDestroy"),
                focus = Find(t, "OnApplicationFocus", typeof(bool)),
            };
            cache[t] = m;
            return m;
        }
        internal static MethodInfo Find(Type t, string name, params Type[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type c = t; c != null && c != typeof(MonoBehaviour); c = c.BaseType)
            {
                MethodInfo m = c.GetMethod(name, flags, null, args, null);
                if (m != null) return m;
            }
            return null;
        }
        internal static void Call(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            if (m == null) return;
            try
            {
                if (m.Invoke(mb, args.Length == 0 ? null : args) is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }

    // Instantiate: copies a whole tree with its components and re-points references inside the copy.
    static class Instantiator
    {
        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform, st = src.transform;
            if (parent != null) { rt.parentT = parent; parent.kids.Add(rt); }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (parent == null || worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
            foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) Repoint(c, map);
            bool scene = parent == null || parent.go.inScene;
            if (scene)
            {
                var added = new List<Component>();
                foreach (Object o in map.Values)
                {
                    if (o is GameObject g) { g.inScene = true; EngineLoop.objects.Add(g); }
                    else if (o is Component c && !(c is Transform)) added.Add(c);
                }
                foreach (Component c in added) if (!c.destroyed && c.go.inScene) Lifecycle.Added(c);
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            go.activeFlag = src.activeFlag;
            map[src] = go;
            Transform t = go.transform, s = src.transform;
            t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
            map[s] = t;
            foreach (Component c in src.comps)
            {
                if (c is Transform) continue;
                // ShallowCopy copies every field, including private and non-serialized ones. The
                // copy shares each reference held in those fields unless Repoint replaces it.
                // Unity's Instantiate copies only serialized data, so non-serialized fields start
                // at their defaults in the clone.
                var copy = (Component)c.ShallowCopy();
                copy.go = go;
                if (copy is Behaviour b) { b.awoken = b.started = b.startQueued = false; }
                go.comps.Add(copy);
                map[c] = copy;
            }
            foreach (Transform k in s.kids)
            {
                GameObject kid = CopyTree(k.go, map);
                kid.transform.parentT = t;
                t.kids.Add(kid.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        /// <summary>
        /// Only fields that hold an Object, a one-dimensional array or a List&lt;&gt; are
        /// re-pointed. Unity also remaps references inside nested serializable classes, but here
        /// those stay shared with the original. Arrays and lists are replaced by copies even when
        /// no element changed, and arrays of higher rank are copied without remapping.
        /// </summary>
        static void Repoint(Component c, Dictionary<Object, Object> map)
        {
            Type type = c.GetType();
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsValueType) list.Add(f);
                fieldCache[type] = fields = list.ToArray();
            }
            foreach (FieldInfo f in fields)
            {
                object v = f.GetValue(c);
                if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(c, n); }
                else if (v is Array a)
                {
                    var copy = (Array)a.Clone();
                    if (copy.Rank == 1)
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object n)) copy.SetValue(n, i);
                    f.SetValue(c, copy);
                }
                else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType(), l);
                    for (int i = 0; i < copy.Count; i++)
                        if (copy[i] is Object e && map.TryGetValue(e, out Object n)) copy[i] = n;
                    f.SetValue(c, copy);
                }
            }
        }
    }
}
