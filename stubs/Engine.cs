// Stand-in for the Unity engine: what the host drives it with (reset, one frame, sounds played).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Collider2D> colliders = new List<Collider2D>();
        internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();
        internal static List<string> sounds = new List<string>();
        internal static float now;

        /// Drops the whole scene, for a fresh one.
        public static void Reset()
        {
            objects.Clear();
            components.Clear();
            colliders.Clear();
            destroys.Clear();
            sounds.Clear();
            now = 0;
            Input.button = Input.down = Input.up = false;
        }

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is Collider2D col) colliders.Add(col);
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) yield return t;
        }
        internal static IEnumerable<Rigidbody2D> Bodies() { return Live<Rigidbody2D>(); }

        /// Every live object, in creation order.
        public static GameObject[] All() { return objects.ToArray(); }

        /// The names of the sounds played since the last call.
        public static List<string> TakeSounds()
        {
            var s = new List<string>(sounds);
            sounds.Clear();
            return s;
        }

        /// One frame: input, Awake and Start of new behaviours, physics, Update of every active
        /// behaviour in creation order, animators, then the destroys that are due.
        public static void Frame(float dt, Vector3 mouse, bool button)
        {
            Time.deltaTime = dt;
            now += dt;
            Input.mousePosition = mouse;
            Input.down = button && !Input.button;
            Input.up = !button && Input.button;
            Input.button = button;
            List<MonoBehaviour> scripts = new List<MonoBehaviour>(Live<MonoBehaviour>());
            // Awake runs at the start of the first frame after an object is created, unlike Unity,
            // which calls Awake as an active object is created.
            foreach (MonoBehaviour m in scripts) m.CallAwake();
            foreach (MonoBehaviour m in scripts)
                if (m.enabled) m.CallStart();
            // Physics steps once a frame with that frame's own dt, unlike Unity, which steps
            // physics at a fixed timestep, zero or more times a frame.
            Physics2D.Step(dt);
            foreach (MonoBehaviour m in scripts)
                if (m && m.started && m.enabled && m.gameObject.activeInHierarchy) m.CallUpdate();
            foreach (Animator a in Live<Animator>()) a.Step(dt);
            foreach (var d in destroys.ToArray())
                if (d.time <= now)
                {
                    destroys.Remove(d);
                    Remove(d.obj);
                }
        }

        static void Remove(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null) { obj.destroyed = true; return; }
            go.transform.SetParent(null);
            Kill(go);
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                components.Remove(c);
                if (c is Collider2D col) colliders.Remove(col);
            }
            foreach (Transform t in go.transform.children) Kill(t.gameObject);
        }
    }
}
