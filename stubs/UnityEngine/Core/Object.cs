// Stand-in for Unity's UnityEngine.Object and UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.gameObject is GameObject g ? g.name : m_Name; }
            set
            {
                if (this is Component c && c.gameObject is GameObject g) g.name = value;
                else m_Name = value;
            }
        }

        // Unity's null check: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public override bool Equals(object other) { return other is Object o ? this == o : other is null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object CloneAsset()
        {
            var o = (Object)MemberwiseClone();
            o.m_Name = m_Name + "(Clone)";
            return o;
        }

        // Takes effect at the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (obj) PlayerLoop.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            if (!(go.transform.parent is null))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Filler.Instantiate(original, null, true); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Filler.Instantiate(original, parent, worldPositionStays);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        // Objects and components of active objects only.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            // A snapshot: the game's worker threads may look here while the frame thread builds a scene.
            foreach (var go in GameObject.all.ToArray().Where(g => g != null && g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components.ToArray().Where(type.IsInstanceOfType));
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        // Live objects of the scenes (prefab templates excluded), in creation order.
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool held, dontDestroy, template;
        internal string manifest;
        bool m_Active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        // held: built by the filler, woken only once the whole fill is done.
        internal GameObject(string name, bool held, bool template)
        {
            this.name = name;
            this.held = held;
            this.template = template;
            // Every object gets a RectTransform here, while a new GameObject in Unity gets a plain
            // Transform.
            transform = new RectTransform();
            Attach(transform);
            if (!template) all.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;

        public bool activeInHierarchy =>
            !destroyed && !template && m_Active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            PlayerLoop.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Subtree()) yield return g;
        }

        /// <summary>
        /// This matches the name as a whole, so a path with '/' separators finds nothing here,
        /// while Unity's Find follows such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return all.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        // Depth first, this object included; inactive objects only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Filler.Fill(c, null, null, 0);
            Attach(c);
            PlayerLoop.Refresh(this);
            return c;
        }
    }
}
