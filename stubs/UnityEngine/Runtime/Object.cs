// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour (scripts run by Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name;
        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        internal Object Copy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null);
        /// <summary>
        /// The rotation is ignored in this stub, while Unity applies it to the clone.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null);
        public static void Destroy(Object obj) { if (obj) Engine.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its root to be kept, while Unity accepts only root objects and
            // warns otherwise.
            if (go) go.transform.root.gameObject.keep = true;
        }
        public static Object FindObjectOfType(Type type) =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).FirstOrDefault(type.IsInstanceOfType);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool active = true, keep, asset;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            Engine.objects.Add(this);
        }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            var was = Engine.ActiveTree(this);
            active = value;
            if (value && activeInHierarchy) Engine.Activate(this); else Engine.Deactivate(was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var c = Engine.Attach(this, componentType, true);
            if (activeInHierarchy) Engine.Activate(this);
            return c;
        }
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type);
        /// <summary>
        /// The object itself is always searched, even when inactive, while Unity skips inactive
        /// GameObjects unless includeInactive is true.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();
        internal IEnumerable<GameObject> Tree(bool all)
        {
            yield return this;
            foreach (var t in transform.children.ToArray())
                if (all || t.gameObject.active) foreach (var g in t.gameObject.Tree(all)) yield return g;
        }

        public void SendMessage(string methodName) => Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, false, options);

        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var g in Engine.objects.Where(g => g.transform.parent == null && g.activeInHierarchy))
            {
                if (parts.Length == 1) { var hit = g.Tree(false).FirstOrDefault(x => x.name == name); if (hit) return hit; }
                else if (g.name == parts[0]) { var t = g.transform.Find(string.Join("/", parts.Skip(1))); if (t && t.gameObject.activeInHierarchy) return t.gameObject; }
            }
            return null;
        }
        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour m && m.awoken && go.activeInHierarchy)
                {
                    if (value && !m.live) { m.live = true; Engine.Call(m, "OnEnable"); }
                    else if (!value && m.live) { m.live = false; Engine.Call(m, "OnDisable"); }
                }
            }
        }
        public bool isActiveAndEnabled => on && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Inv { mb = this, name = methodName, due = Engine.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Inv { mb = this, name = methodName, due = Engine.time + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.mb == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.mb == this && i.name == methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Method(GetType(), methodName, 0);
            if (m != null) return StartCoroutine((IEnumerator)m.Invoke(this, null));
            Engine.Error(GetType().Name + ".StartCoroutine", "Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        public void StopAllCoroutines() => Engine.coroutines.ForEach(c => { if (c.owner == this) c.done = true; });
    }
}
