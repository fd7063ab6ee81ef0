// Stand-in for Unity's scenes, prefabs and Resources folder (UnityEngine.Resources, UnityEngine.SceneManagement.SceneManager).
// Scene "X" = a root object "X" tagged "GameState" holding the script X. Prefab "A/B" = an object "B" holding the script B or UIB (or nothing),
// built once per path as an inactive asset. Every null serialized reference (public or [SerializeField] field of a game script, of type
// GameObject, a Component, or an array of those) gets blank objects as children of its owner, a widget inside its own blank frame (scripts
// show or hide it through transform.parent); an array gets BlankArray (10) elements; a script-type field shares the instance of that type
// already made in the same build; other null serialized strings, arrays and lists become empty, as Unity's deserializer leaves them.
// SceneContent adds what a blank cannot serve.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            if (path.StartsWith("Sound/")) systemTypeInstance ??= typeof(AudioClip);
            if (path.StartsWith("Data/") || path.StartsWith("Sound/"))
                return systemTypeInstance == null || systemTypeInstance == typeof(TextAsset) ? null : SceneLoader.Blank(systemTypeInstance, Path.GetFileName(path));
            // Any other path gives a prefab built from the content table, and a name with no entry
            // and no script still gives an empty object, so this never returns null for a missing
            // prefab as Unity does.
            if (!prefabs.TryGetValue(path, out var go)) prefabs[path] = go = SceneLoader.Prefab(path);
            return go;
        }
        /// <summary>
        /// Unloads nothing and only returns a fresh AsyncOperation, unlike Unity, which frees
        /// assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    internal static class SceneLoader
    {
        public const int BlankArray = 10;
        static Assembly game;
        static Assembly Game => game ??= TryLoad();
        static Assembly TryLoad() { try { return Assembly.Load("Assembly-CSharp"); } catch { return null; } }

        internal static Object Blank(Type t, string name)
        {
            Object o;
            try { o = (Object)Activator.CreateInstance(t, true); } catch { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            o.name = name;
            return o;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (name == "") return null;
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var a in new[] { Game, typeof(Engine).Assembly }.Where(a => a != null))
                if ((t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name && x.Namespace == null)) != null && typeof(Component).IsAssignableFrom(t)) break;
                else t = null;
            return types[name] = t;
        }
        static bool IsScript(Type t) => t.Assembly == Game;

        class Build { public string path; public List<Component> made = new List<Component>(); }

        internal static void Load(string scene)
        {
            foreach (var g in Engine.objects.Where(g => g.transform.parent == null && !g.keep && !g.asset).ToList()) Engine.DestroyNow(g);
            Engine.LoadedScenes.Add(scene);
            Engine.Log("Scene: " + scene);
            var root = Make(scene, scene);
            root.tag = "GameState";
            root.SetActive(true);
        }

        internal static GameObject Prefab(string path)
        {
            var n = Path.GetFileName(path);
            // A prefab whose last path part names no script gets the script named "UI" plus that
            // part, if such a script exists, while the object keeps the plain name.
            var go = Make(path, FindType(n) != null ? n : "UI" + n, n);
            foreach (var g in go.Tree(true)) { g.asset = true; Engine.objects.Remove(g); }
            go.active = true;
            return go;
        }

        static GameObject Make(string path, string script, string name = null)
        {
            var b = new Build { path = path };
            var go = new GameObject(name ?? script) { active = false };
            var t = FindType(script);
            if (t != null) Add(b, go, t);
            foreach (var part in Entries(path, "").SelectMany(e => e.parts).SelectMany(p => p.Split('+'))) if (FindType(part) is Type pt) Add(b, go, pt); else if (part.Contains('=')) Set(b, go, part.Split('='));
            return go;
        }

        // "m_field=value": a serialized value the prefab holds, on the component of the root (or element) that declares the field or property:
        // a number, text or flag, a vector "x,y,z", or the object holding the named script of the same build. "name=" and "active=" are the
        // object's own name and saved active state.
        static void Set(Build b, GameObject go, string[] kv)
        {
            if (kv[0] == "name") { go.name = kv[1]; return; }
            if (kv[0] == "active") { go.active = bool.Parse(kv[1]); return; }
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var c in go.comps) for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(kv[0], all);
                var p = f == null ? t.GetProperty(kv[0], all) : null;
                var ft = f?.FieldType ?? p?.PropertyType;
                if (ft == null) continue;
                var v = ft == typeof(Vector3) ? Vector(kv[1]) : ft == typeof(GameObject) ? b.made.First(m => m.GetType().Name == kv[1]).gameObject
                    : Convert.ChangeType(kv[1], ft, System.Globalization.CultureInfo.InvariantCulture);
                if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
                return;
            }
        }

        static object Vector(string xyz)
        {
            var n = xyz.Split(',').Select(x => Convert.ToSingle(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(n[0], n[1], n[2]);
        }

        static Component Add(Build b, GameObject go, Type t, int depth = 0)
        {
            var c = go.GetComponent(t) ?? Engine.Attach(go, t, true);
            if (!IsScript(t) || b.made.Contains(c)) return c;
            b.made.Add(c);
            if (depth > 6) return c;
            for (var ot = t; ot != typeof(MonoBehaviour) && ot != null; ot = ot.BaseType)
                foreach (var f in ot.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    var ft = f.FieldType;
                    var et = ft.IsArray ? ft.GetElementType() : ft;
                    var spec = Spec(b.path, ot.Name + "." + f.Name) ?? Spec(b.path, t.Name + "." + f.Name);
                    if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et))
                    {
                        if (f.GetValue(c) == null && spec != null && typeof(Object).IsAssignableFrom(et)) // assets (clips) named by the table
                        {
                            var assets = Array.CreateInstance(et, spec.Length);
                            for (int i = 0; i < spec.Length; i++) assets.SetValue(Blank(et, spec[i]), i);
                            f.SetValue(c, ft.IsArray ? assets : assets.GetValue(0));
                        }
                        else if (f.GetValue(c) == null && (ft == typeof(string) || ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                            f.SetValue(c, ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
                        continue;
                    }
                    if (f.FieldType.IsArray)
                    {
                        var a = (Array)f.GetValue(c);
                        if (a == null || (spec != null && a.Length != spec.Length)) f.SetValue(c, a = Array.CreateInstance(et, spec?.Length ?? BlankArray));
                        for (int i = 0; i < a.Length; i++) if (!(a.GetValue(i) as Object)) a.SetValue(Blank(b, go, et, f.Name + i, spec?[i], false, depth), i);
                    }
                    else if (!(f.GetValue(c) as Object)) f.SetValue(c, Blank(b, go, et, f.Name, spec?[0], true, depth));
                }
            return c;
        }

        static Object Blank(Build b, GameObject owner, Type t, string name, string spec, bool share, int depth)
        {
            // A field whose type is abstract or a scene script only takes an instance already made
            // in this build, and it stays null otherwise.
            if (IsScript(t) && (t.IsAbstract || SceneManager.scenes.Contains(t.Name))) return b.made.FirstOrDefault(t.IsInstanceOfType);
            if (share && spec == null && IsScript(t) && b.made.FirstOrDefault(t.IsInstanceOfType) is Component hit) return hit;
            if (t.IsAbstract) return null;
            var go = new GameObject(name);
            if (t != typeof(GameObject) && !IsScript(t)) { var frame = new GameObject(name + "Frame"); frame.transform.up = owner.transform; owner.transform.children.Add(frame.transform); owner = frame; }
            go.transform.up = owner.transform; owner.transform.children.Add(go.transform);
            var main = t == typeof(GameObject) ? null : Add(b, go, t, depth + 1);
            foreach (var part in (spec ?? "").Split('+', StringSplitOptions.RemoveEmptyEntries)) if (FindType(part) is Type pt) Add(b, go, pt, depth + 1); else if (part.Contains('=')) Set(b, go, part.Split('='));
            return (Object)main ?? go;
        }

        static IEnumerable<(string path, string field, string[] parts)> Entries(string path, string field) =>
            SceneContent.Table.Where(x => x.field == field && (x.path == path || x.path.EndsWith("*") && path.StartsWith(x.path.TrimEnd('*'))));
        static string[] Spec(string path, string field) => Entries(path, field).Select(e => e.parts.SelectMany(p =>
        {
            var s = p.Split('*');
            return int.TryParse(s[0], out var n) ? Enumerable.Repeat("", n) : Enumerable.Repeat(s[0], s.Length > 1 ? int.Parse(s[1]) : 1);
        }).ToArray()).FirstOrDefault();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Build indexes come from this fixed list rather than from the project's build settings,
        /// so index 4, for example, always loads GamePlay.
        /// </summary>
        internal static readonly string[] scenes = { "GameToChange", "GameLogo", "GameTitle", "GameLobby", "GamePlay", "GameAdventure" };
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < scenes.Length) Engine.pendingScene = scenes[sceneBuildIndex];
            else Engine.Error("SceneManager.LoadScene", "Scene with build index " + sceneBuildIndex + " couldn't be loaded");
        }
        public static void LoadScene(string sceneName)
        {
            if (scenes.Contains(sceneName)) Engine.pendingScene = sceneName;
            else Engine.Error("SceneManager.LoadScene", "Scene '" + sceneName + "' couldn't be loaded");
        }
    }
}
