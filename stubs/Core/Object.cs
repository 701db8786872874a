// Stand-in for Unity's UnityEngine (core object model), written for this project's scripts; not Unity's code.
// Components are plain classes made with Activator; messages (Awake, OnEnable, Start, Update...) are found by name
// and run by Host (Host.cs). A GameObject gets a RectTransform instead of its Transform with
// AddComponent<RectTransform>() or new GameObject(name, typeof(RectTransform)): the Transform is replaced in place.
// Host.Prefab(name) makes an asset-like GameObject: never active in the scene, its Instantiate clones are.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public Object() { }

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is null ? destroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Clone(original, null, true, position, rotation);

        /// <summary>At the end of the frame (at once outside Host.Step); with t > 0, after t scaled seconds.</summary>
        public static void Destroy(Object obj, float t = 0) => Host.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) { if (!(obj is null)) Host.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (var o in Host.Find(typeof(T), includeInactive)) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var o in Host.Find(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool active = true, keep, asset, destroying;

        public GameObject() : this(null) { }
        public GameObject gameObject => this;
        public GameObject(string name, params Type[] components)
        {
            this.name = name ?? "New Game Object";
            tr = (Transform)Host.CreateComponent(this, typeof(Transform));
            Host.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        /// <summary>
        /// Any int is stored. Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => Active(false);

        /// <summary>activeSelf up the chain; a prefab-like root (Host.Prefab) counts as active only for queries.</summary>
        internal bool Active(bool query)
        {
            for (var g = this; ; g = g.tr.par.go)
            {
                if (!g.active) return false;
                if (g.tr.par == null) return query || !g.asset;
            }
        }

        public void SetActive(bool value) => Host.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)Host.AddComponent(this, typeof(T));
        public Component AddComponent(Type componentType) => Host.AddComponent(this, componentType);

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in comps) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !Active(true)) return default;
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var k in tr.kids)
            {
                t = k.go.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !Active(true)) return;
            foreach (var c in comps) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var k in tr.kids) k.go.Collect(list, includeInactive);
        }
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = tr; t != null; t = t.par)
            {
                if (!includeInactive && !t.go.Active(true)) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>Calls method(arg), or method(), on every enabled Behaviour here that declares it (trigger messages).</summary>
        internal void SendMessageToBehaviours(string method, object arg)
        {
            if (!activeInHierarchy) return;
            foreach (var c in comps.ToArray())
                if (c is Behaviour b && b.onEnabled && !b.destroyed) Messages.Send(b, method, arg);
        }
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject constructing;
        internal GameObject go;
        internal Messages msg;
        internal bool awoken, onEnabled, started, flag = true;
        internal long seq;
        internal List<Coroutine> cos;

        public Component() { go = constructing; }

        internal override string GetName() => go?.name;
        internal override void SetName(string value) { if (go != null) go.name = value; }

        public GameObject gameObject => go;
        public Transform transform => go.tr;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);

        internal Coroutine Run(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>Setting it runs OnEnable/OnDisable when the GameObject is active.</summary>
        public bool enabled { get => flag; set => Host.SetEnabled(this, value); }
        public bool isActiveAndEnabled => flag && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Run(routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) Host.Finish(routine); }
        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }
}
