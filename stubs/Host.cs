// Stand-in for the Unity engine (not Unity's code): the frame loop, lifecycle messages, coroutines,
// destroys and scene loads, plus the calls that the host (the example or a test) uses to do the
// engine's part: building scenes, stepping frames, feeding touches and setting serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int building, frameCount;
        static int? pendingScene;
        static float fixedClock;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The touches that Input reports this frame.</summary>
        public static List<Touch> touches = new List<Touch>();
        public static string ActiveScene { get; private set; } = "";

        /// <summary>Registers a scene under the next build index; build creates its objects.</summary>
        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Creates objects as a scene load does: Awake and OnEnable wait until all are set.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null)) RefreshTree(g);
            FlushDestroys();
        }

        /// <summary>A prefab: an object outside every scene, which only Instantiate copies into one.</summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.isAsset = true;
            return g;
        }

        public static void Step(float dt = 0.02f)
        {
            frameCount++;
            RunStarts();
            fixedClock += dt * Time.timeScale;
            while (fixedClock >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedClock -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // Time.time has not moved yet here, so FixedUpdate sees the previous frame's time,
                // while Unity reports the fixed time during FixedUpdate. The stub also sets no cap
                // on the number of fixed steps per frame.
                Call("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Call("Update");
            RunCoroutines(false);
            Call("LateUpdate");
            RunCoroutines(true);
            FlushDestroys();
            if (pendingScene is int index)
            {
                pendingScene = null;
                foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null && !g.kept)) DestroyNow(g);
                ActiveScene = scenes[index].name;
                Build(scenes[index].build);
            }
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        /// <summary>Ends every object, scene and timer, as a new process would start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in all.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            all.Clear();
            scenes.Clear();
            destroys.Clear();
            coroutines.Clear();
            touches.Clear();
            pendingScene = null;
            ActiveScene = "";
            fixedClock = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Physics2D.Reset();
            PlayerPrefs.Forget();
        }

        public static void Set(object target, string field, object value) => FindField(target.GetType(), field).SetValue(target, value);
        public static T Get<T>(object target, string field) => (T)FindField(target.GetType(), field).GetValue(target);
        static FieldInfo FindField(Type type, string field) =>
            type.GetField(field, Fields) ?? FindField(type.BaseType ?? throw new MissingFieldException(field), field);

        internal static void LoadScene(int index)
        {
            if (index >= 0 && index < scenes.Count) pendingScene = index;
            else Debug.LogError("Scene " + index + " couldn't be loaded");
        }

        internal static void LoadScene(string name) => LoadScene(scenes.FindIndex(s => s.name == name));

        internal static List<GameObject> LiveObjects() => all.Where(g => g.IsLive).ToList();

        static List<MonoBehaviour> Running() =>
            LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.running).ToList();

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Running())
                if (b.running && b.started) Send(b, message);
        }

        static void RunStarts()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = Running().Where(b => !b.started).ToList()).Count > 0)
                foreach (MonoBehaviour b in waiting)
                    if (b.running && !b.started) { b.started = true; Send(b, "Start"); }
        }

        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            if (!messages.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, Fields);
                messages[(b.GetType(), name)] = m;
            }
            try { m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>Sends Awake, OnEnable and OnDisable to the behaviours whose state changed.</summary>
        internal static void RefreshTree(GameObject root)
        {
            if (building > 0) return;
            foreach (GameObject g in root.Tree().ToList())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.destroyed) continue;
                    if (!b.awoken && g.IsLive && g.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
                    bool run = b.awoken && !b.destroyed && b.enabled && g.IsLive && g.activeInHierarchy;
                    if (run != b.running) { b.running = run; Send(b, run ? "OnEnable" : "OnDisable"); }
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Unity refuses with an error to start a coroutine on an inactive object. This stub
            // starts it, runs it to its first yield and drops it at the next RunCoroutines.
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            if (!co.routine.MoveNext()) { coroutines.Remove(co); return; }
            co.wait = co.routine.Current;
            co.frame = frameCount;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                // Here a yielded Coroutine or IEnumerator simply resumes on the next frame, while
                // Unity waits until that nested routine finishes.
                bool ready = co.wait switch
                {
                    WaitForEndOfFrame => endOfFrame,
                    WaitForSeconds => !endOfFrame && Time.time >= co.resumeAt - 1e-4f,
                    _ => !endOfFrame && co.frame < frameCount,
                };
                if (ready) Advance(co);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) destroys.Add((obj, Time.time + delay));
        }

        static void FlushDestroys()
        {
            var due = destroys.Where(d => d.at <= Time.time + 1e-4f).ToList();
            destroys.RemoveAll(due.Contains);
            due.ForEach(d => DestroyNow(d.obj));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            List<GameObject> tree = obj is GameObject g ? g.Tree().ToList() : new List<GameObject>();
            List<Component> parts = obj is Component c ? new List<Component> { c } : tree.SelectMany(x => x.components).ToList();
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>().Where(b => b.running).ToList()) { b.running = false; Send(b, "OnDisable"); }
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Send(b, "OnDestroy");
            parts.ForEach(p => p.destroyed = true);
            tree.ForEach(x => { x.destroyed = true; all.Remove(x); });
            if (obj is Component part) part.gameObject.components.Remove(part);
            if (obj is GameObject root) root.transform.parent?.children.Remove(root.transform);
        }

        internal static GameObject Instantiate(GameObject original, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            GameObject Copy(GameObject source, Transform parent)
            {
                var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
                g.SetActive(source.activeSelf);
                map[source] = g;
                foreach (Component c in source.components)
                {
                    // Every field is copied, private unserialized ones included, and list and
                    // dictionary contents are copied too. Unity's Instantiate copies only
                    // serialized fields, leaving the rest at their initial values.
                    Component k = c.Clone();
                    k.gameObject = g;
                    if (k is MonoBehaviour m) m.awoken = m.started = m.running = false;
                    if (k is Transform t)
                    {
                        (t.parentTransform, t.children) = (parent, new List<Transform>());
                        parent?.children.Add(t);
                        g.components[0] = t;
                    }
                    else g.components.Add(k);
                    map[c] = k;
                }
                foreach (Transform child in source.transform.children) Copy(child.gameObject, g.transform);
                return g;
            }
            building++;
            GameObject clone = Copy(original, null);
            place?.Invoke(clone.transform);
            foreach (Component k in map.Values.OfType<Component>().Where(k => !(k is Transform)))
                for (Type t = k.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields)) f.SetValue(k, Remap(f.GetValue(k), map));
            building--;
            RefreshTree(clone);
            return clone;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Events.UnityEventBase e: return e.Copy();
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(d.GetType());
                    foreach (DictionaryEntry entry in d) dict[entry.Key] = entry.Value;
                    return dict;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(Remap(item, map));
                    return list;
                default: return value;
            }
        }

        /// <summary>Gives null serialized fields what the engine's serializer would give them.</summary>
        internal static void FillSerializedFields(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(target) == null)
                        f.SetValue(target, SerializedDefault(f.FieldType));
        }

        static object SerializedDefault(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract) return null;
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (!list && !typeof(Events.UnityEventBase).IsAssignableFrom(type) && !type.IsDefined(typeof(SerializableAttribute))) return null;
            object value = Activator.CreateInstance(type);
            if (!list) FillSerializedFields(value);
            return value;
        }
    }
}
