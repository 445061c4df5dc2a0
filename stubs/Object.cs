// Stand-in for the Unity engine: objects, the hierarchy, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static int lastId;
        internal int id = ++lastId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return id; }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject is accepted here: any other Object fails the cast, unlike Unity,
            // which also clones a component's GameObject and returns the copied component.
            GameObject src = (GameObject)original;
            return Instantiate(original, src.transform.position, src.transform.rotation);
        }

        /// Copies a GameObject with its children and components; fields that point into the copied
        /// hierarchy point at the copy, and arrays are copied so no two copies share one.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var comps = new List<Component>();
            GameObject copy = CopyTree((GameObject)original, map, comps);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in comps)
            {
                // Every field is carried over, private ones too, as Copy clones members one by
                // one; Unity copies only serialized fields.
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o && map.ContainsKey(o)) f.SetValue(c, map[o]);
                        else if (v is Array a)
                        {
                            Array na = (Array)a.Clone();
                            for (int i = 0; i < na.Length; i++)
                                if (na.GetValue(i) is Object e && map.ContainsKey(e)) na.SetValue(map[e], i);
                            f.SetValue(c, na);
                        }
                    }
                Engine.Register(c);
            }
            foreach (Component c in comps)
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) mb.CallAwake();
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<Component> comps)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.active = src.active;
            go.transform.position = src.transform.position;
            go.transform.rotation = src.transform.rotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = c.Copy();
                go.components.Add(n);
                comps.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform)
                CopyTree(child.gameObject, map, comps).transform.SetParent(go.transform);
            return go;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.destroys.Add((obj, Engine.now + t));
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            // Activation here only resets Animators to their default state; Unity also runs Awake
            // the first time, OnEnable each time scripts become active, and OnDisable on
            // deactivation.
            if (!was && activeInHierarchy)
                foreach (Animator a in GetComponentsInChildren<Animator>()) a.ResetDefault();
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return null;
        }

        /// This object's and its active descendants' components.
        public T[] GetComponentsInChildren<T>() where T : class
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list) where T : class
        {
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.transform.children)
                if (child.gameObject.active) Collect(child.gameObject, list);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
        internal virtual Component Copy()
        {
            Component c = (Component)MemberwiseClone();
            c.id = ++lastId;
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: switching it calls no OnEnable or OnDisable, unlike Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    /// The engine calls a script's private Awake, Start and Update.
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override Component Copy()
        {
            MonoBehaviour m = (MonoBehaviour)base.Copy();
            m.awoken = m.started = false;
            return m;
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        void Call(string method)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo m))
                methods[(GetType(), method)] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) m.Invoke(this, null);
        }
        internal void CallAwake() { if (!awoken) { awoken = true; Call("Awake"); } }
        internal void CallStart() { if (!started) { started = true; Call("Start"); } }
        internal void CallUpdate() { Call("Update"); }
    }

    public sealed class Transform : Component, IEnumerable
    {
        Vector3 pos;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// Setting rotation turns neither the children nor their positions, unlike Unity, where
        /// children turn with their parent.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// World position; moving a transform moves its children with it.
        public Vector3 position
        {
            get { return pos; }
            set
            {
                Vector3 d = value - pos;
                pos = value;
                foreach (Transform c in children) c.position = c.position + d;
            }
        }

        /// Setting the parent keeps the world position.
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }

        /// <summary>
        /// Only a direct child whose name equals n is found; Unity also follows a path of names
        /// split by '/'.
        /// </summary>
        public Transform FindChild(string n)
        {
            foreach (Transform c in children)
                if (c.name == n) return c;
            return null;
        }

        public void Rotate(Vector3 axis, float degrees) { rotation = rotation * Quaternion.AngleAxis(degrees, axis); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
