// Stand-in for the Unity player loop (not a Unity API): runs the scripts' messages, invokes and coroutines frame by frame; the driver for the start program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 30f;
        public static int FrameCount;
        public static List<string> Exceptions = new List<string>();
        public static List<string> LoadedScenes = new List<string>();
        public static Action<string> Log = Console.WriteLine;
        public static event Action OnReset;

        internal class Inv { public MonoBehaviour mb; public string name; public double due; public float rate; }
        internal static double time;
        internal static int phase;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Inv> invokes = new List<Inv>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static string pendingScene;

        public static IEnumerable<GameObject> AllObjects() => objects.ToArray();
        public static IEnumerable<T> Components<T>() => objects.SelectMany(g => g.comps).OfType<T>().ToArray();

        public static void Reset()
        {
            Deactivate(objects.Where(g => g.activeInHierarchy).ToList()); // as at quit: scripts drop their event subscriptions
            foreach (var g in objects) { g.destroyed = true; g.comps.ForEach(c => c.destroyed = true); }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); pendingDestroy.Clear(); pendingScene = null;
            Resources.prefabs.Clear();
            time = 0; FrameCount = 0; phase = 0;
            PlayerPrefs.Clear();
            Exceptions.Clear(); LoadedScenes.Clear();
            OnReset?.Invoke();
        }

        public static void RunSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++)
            {
                // Each frame advances time by exactly FrameTime, unlike Unity, where frame length
                // follows real time.
                FrameCount++; time += FrameTime;
                phase = 0;
                for (bool any = true; any;)
                {
                    any = false;
                    foreach (var m in Live()) if (m.awoken && !m.started) { any = m.started = true; Call(m, "Start"); }
                }
                // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more
                // times per frame to keep its fixed timestep.
                foreach (var m in Live()) if (m.started) Call(m, "FixedUpdate");
                foreach (var m in Live()) if (m.started) Call(m, "Update");
                foreach (var i in invokes.ToArray())
                {
                    if (i.due > time + 1e-4 || !invokes.Contains(i)) continue;
                    if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                    if (!i.mb.destroyed && !Call(i.mb, i.name)) Error(i.mb.GetType().Name + ".Invoke", "Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
                }
                phase = 1; Resume(false);
                foreach (var a in Components<Animation>()) a.Advance();
                foreach (var m in Live()) if (m.started) Call(m, "LateUpdate");
                // OnGUI runs once per frame here, while Unity may call it several times a frame,
                // once per GUI event.
                foreach (var m in Live()) if (m.started) Call(m, "OnGUI");
                phase = 2; Resume(true);
                while (pendingDestroy.Count > 0) { var d = pendingDestroy.ToArray(); pendingDestroy.Clear(); foreach (var o in d) DestroyNow(o); }
                if (pendingScene != null) { var s = pendingScene; pendingScene = null; SceneLoader.Load(s); }
            }
        }

        // The player leaves the app (true) or comes back to it (false): OnApplicationPause to the live scripts.
        public static void Pause(bool paused) { foreach (var m in Live()) Call(m, "OnApplicationPause", paused, true); }

        static List<MonoBehaviour> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<MonoBehaviour>().Where(m => m.on).ToList();

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                l.AddRange(b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
            return methods[(t, name)] = l.ToArray();
        }
        internal static MethodInfo Method(Type t, string name, int args) => Methods(t, name).FirstOrDefault(m => m.GetParameters().Length == args);

        internal static bool Call(MonoBehaviour m, string name, object arg = null, bool hasArg = false)
        {
            var mi = (hasArg ? Method(m.GetType(), name, 1) : null) ?? Method(m.GetType(), name, 0);
            if (mi == null) return false;
            try { mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 1 ? new[] { arg } : null, null); }
            catch (Exception e) { Report(m.GetType().Name + "." + name, e); }
            return true;
        }

        internal static bool Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool any = false;
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray()) if (!m.destroyed) any |= Call(m, name, arg, hasArg);
            if (!any && options == SendMessageOptions.RequireReceiver) Error(g.name + ".SendMessage", "SendMessage " + name + " has no receiver!");
            return any;
        }

        internal static void Report(string where, Exception e)
        {
            Error(where, e.Message);
            foreach (var line in (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.")).Take(3)) Log("  " + line.Trim());
        }
        internal static void Error(string where, string message)
        {
            Exceptions.Add(where + ": " + message);
            Log("Exception: " + where + ": " + message);
        }

        // ---- activation ----
        internal static List<GameObject> ActiveTree(GameObject g) => g.activeInHierarchy ? g.Tree(false).ToList() : new List<GameObject>();
        internal static void Activate(GameObject root)
        {
            foreach (var g in root.Tree(false).ToList())
            {
                foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
                {
                    if (m.destroyed || !g.activeInHierarchy) continue;
                    if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
                    if (m.on && !m.live && !m.destroyed && g.activeInHierarchy) { m.live = true; Call(m, "OnEnable"); }
                }
                foreach (var a in g.comps.OfType<Animation>()) if (a.on && !a.live && g.activeInHierarchy) { a.live = true; a.Play(); }
            }
        }
        internal static void Deactivate(List<GameObject> was)
        {
            foreach (var g in was)
            {
                foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
                {
                    coroutines.ForEach(c => { if (c.owner == m) c.done = true; });
                    if (m.live) { m.live = false; Call(m, "OnDisable"); }
                }
                foreach (var a in g.comps.OfType<Animation>()) { a.live = false; a.Stop(); }
            }
        }

        internal static Component Attach(GameObject g, Type t, bool required)
        {
            if (t == typeof(Transform)) return g.transform;
            if (required)
                foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                    if (g.GetComponent(r.m_Type0) == null) Attach(g, r.m_Type0, true);
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = g;
            g.comps.Add(c);
            return c;
        }

        // ---- destroy ----
        internal static void DestroyNow(Object o)
        {
            // A Transform passed here is ignored without any message, whereas Unity refuses to
            // destroy a Transform and logs an error.
            if (!o) return;
            if (o is GameObject g)
            {
                Deactivate(ActiveTree(g));
                var all = g.Tree(true).ToList();
                foreach (var x in all) foreach (var m in x.comps.OfType<MonoBehaviour>().ToArray()) if (m.awoken) Call(m, "OnDestroy");
                g.transform.up?.children.Remove(g.transform);
                g.transform.up = null;
                foreach (var x in all) { x.destroyed = true; x.comps.ForEach(Forget); objects.Remove(x); }
            }
            else if (o is Component c && !(o is Transform))
            {
                if (c is MonoBehaviour m)
                {
                    if (m.live) { m.live = false; Call(m, "OnDisable"); }
                    if (m.awoken) Call(m, "OnDestroy");
                }
                c.go.comps.Remove(c);
                Forget(c);
            }
            else if (!(o is Transform)) o.destroyed = true;
        }
        static void Forget(Component c)
        {
            c.destroyed = true;
            invokes.RemoveAll(i => i.mb == c);
            coroutines.ForEach(k => { if (k.owner == c) k.done = true; });
        }

        // ---- coroutines ----
        internal static Coroutine Start(MonoBehaviour m, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!m.gameObject.activeInHierarchy)
            {
                Error(m.GetType().Name + ".StartCoroutine", "Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = m };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    var n = top.GetType().Name;
                    Report(c.owner.GetType().Name + "." + (n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n), e);
                    c.done = true; break;
                }
                if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
                var y = top.Current;
                if (y is IEnumerator ie && !(y is CustomYieldInstruction)) { c.stack.Push(ie); continue; }
                c.wait = y; c.frame = FrameCount; c.phase = phase;
                if (y is WaitForSeconds w) c.until = time + w.seconds;
                return;
            }
            coroutines.Remove(c);
        }
        static void Resume(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) { coroutines.Remove(c); continue; }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                bool go = c.wait switch
                {
                    WaitForEndOfFrame _ => c.frame < FrameCount || c.phase < 2,
                    WaitForSeconds _ => c.frame < FrameCount && c.until <= time + 1e-4,
                    CustomYieldInstruction y => c.frame < FrameCount && !y.keepWaiting,
                    Coroutine k => k.done,
                    _ => c.frame < FrameCount,
                };
                if (go) Advance(c);
            }
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Vector3? position)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var o = original.Copy(); o.destroyed = false; o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(src, null, map);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = position ?? src.transform.position;
            foreach (var kv in map) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            if (src.active) copy.SetActive(true);
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, active = parent != null && src.active };
            g.transform.up = parent; parent?.children.Add(g.transform);
            g.transform.localPosition = src.transform.localPosition; g.transform.localScale = src.transform.localScale; g.transform.localEulerAngles = src.transform.localEulerAngles;
            map[src] = g; map[src.transform] = g.transform;
            foreach (var c in src.comps) if (!(c is Transform)) { var n = Attach(g, c.GetType(), false); map[c] = n; if (c is Behaviour b) ((Behaviour)n).on = b.on; }
            foreach (var t in src.transform.children) CloneTree(t.gameObject, g.transform, map);
            return g;
        }
        static readonly Assembly stubs = typeof(Engine).Assembly;
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Private fields of classes in this assembly are copied as well, unlike Unity,
                    // which copies only public and SerializeField fields.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == stubs)) continue;
                    var ft = f.FieldType;
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>)) continue;
                    // A plain class instance is copied as a reference, so the clone and the
                    // original share it, whereas Unity gives the clone its own copy of a
                    // Serializable class.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case Array a:
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
                    return r;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Remap(e, map));
                    return nl;
                default: return v;
            }
        }
    }
}
