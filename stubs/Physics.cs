// Stand-in for the Unity engine: 2D colliders, point probes and the tiles' fall along their sliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal bool Holds(Vector2 p)
        {
            Vector3 c = transform.position;
            if (this is CircleCollider2D circle)
                return Vector2.Distance(p, c) <= circle.radius;
            Vector2 size = ((BoxCollider2D)this).size;
            return Math.Abs(p.x - c.x) <= size.x / 2 && Math.Abs(p.y - c.y) <= size.y / 2;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Rigidbody2D : Component
    {
        public bool fixedAngle, isKinematic;
        internal float speed, still;
        /// A body that has not moved for 0.5 s sleeps.
        public bool IsSleeping() { return still >= 0.5f; }
    }

    public class SliderJoint2D : Behaviour
    {
        public Vector2 connectedAnchor;
        public float angle;
        public bool enableCollision;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D h) { return h.collider; }
    }

    public static class Physics2D
    {
        public const float gravity = 9.81f;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, Mathf.Infinity, ~(1 << 2));
        }

        /// The scripts pass a zero direction: a point probe. Of the colliders that hold the point,
        /// the one nearest the camera (lowest z) is hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            foreach (Collider2D c in Engine.colliders)
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Holds(origin) && !c.destroyed
                    && c.gameObject.activeInHierarchy && (!hit.collider || c.transform.position.z < hit.collider.transform.position.z))
                    hit.collider = c;
            return hit;
        }

        /// Pulls each free body down along its slider until it touches a solid collider in its way.
        internal static void Step(float dt)
        {
            var bodies = new List<Rigidbody2D>();
            foreach (Rigidbody2D b in Engine.Bodies())
            {
                SliderJoint2D s = b.GetComponent<SliderJoint2D>();
                if (!b.isKinematic && s != null && s.enabled) bodies.Add(b);
            }
            bodies.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
            var solids = new List<Collider2D>();
            foreach (Collider2D c in Engine.colliders)
                if (c.enabled && !c.isTrigger && !c.destroyed && c.gameObject.activeInHierarchy) solids.Add(c);
            foreach (Rigidbody2D b in bodies)
            {
                double a = b.GetComponent<SliderJoint2D>().angle * Math.PI / 180;
                Vector2 d = new Vector2((float)Math.Round(Math.Cos(a), 6), (float)Math.Round(Math.Sin(a), 6));
                if (d.y > 0) d = new Vector2(-d.x, -d.y);
                b.speed += gravity * Math.Abs(d.y) * dt;
                float want = b.speed * dt, go = want;
                // A body whose collider is off touches nothing and falls through.
                CircleCollider2D own = b.GetComponent<CircleCollider2D>();
                if (own != null && own.enabled)
                    foreach (Collider2D c in solids)
                        if (c.gameObject != b.gameObject)
                            go = Math.Min(go, Sweep(b.transform.position, own.radius, d, c));
                if (go < want) b.speed = 0;
                if (go > 1e-5f)
                {
                    b.transform.position = b.transform.position + new Vector3(d.x, d.y, 0) * go;
                    b.still = 0;
                }
                else b.still += dt;
            }
        }

        /// How far a circle at p of radius r may move along d before it touches c.
        static float Sweep(Vector2 p, float r, Vector2 d, Collider2D c)
        {
            const float edge = 1e-3f;
            Vector2 q = c.transform.position;
            float mx = q.x - p.x, my = q.y - p.y;
            if (c is CircleCollider2D circle)
            {
                float sum = r + circle.radius;
                float ahead = mx * d.x + my * d.y;
                float side = Math.Abs(mx * d.y - my * d.x);
                if (side >= sum - edge || ahead <= 0) return float.MaxValue;
                return Math.Max(0, ahead - (float)Math.Sqrt(sum * sum - side * side));
            }
            Vector2 size = ((BoxCollider2D)c).size;
            float ex = size.x / 2 + r, ey = size.y / 2 + r;
            float enter = float.MinValue, leave = float.MaxValue;
            if (!Slab(-mx, d.x, ex, edge, ref enter, ref leave) || !Slab(-my, d.y, ey, edge, ref enter, ref leave))
                return float.MaxValue;
            if (leave <= 0 || enter > leave) return float.MaxValue;
            return Math.Max(0, enter);
        }

        /// One axis of a moving point against a box of half size e: narrows the time it is inside.
        static bool Slab(float from, float dir, float e, float edge, ref float enter, ref float leave)
        {
            if (Math.Abs(dir) < 1e-6f) return Math.Abs(from) < e - edge;
            float t1 = (-e - from) / dir, t2 = (e - from) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            leave = Math.Min(leave, Math.Max(t1, t2));
            return true;
        }
    }
}
