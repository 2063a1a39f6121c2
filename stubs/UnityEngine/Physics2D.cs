// Stand-in for the Unity engine: 2D physics (falling bodies, trigger overlaps) and the colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each frame, bodies that are not kinematic fall under gravity (moving their transform in world space);
    /// then, when an enabled collider of such a body first overlaps another enabled collider, both objects
    /// get OnTriggerEnter2D(the other collider), whether or not the colliders are triggers.
    /// Shapes: world-space boxes (rotation ignored) and circles, sized by lossy scale.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>
        /// A fixed value in this stub; Unity's Physics2D.gravity is settable and each Rigidbody2D
        /// scales it by its gravityScale, which is missing here.
        /// </summary>
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            bodies.Clear(); colliders.Clear(); touching.Clear();
        }

        internal static void Register(Component c)
        {
            if (c is Rigidbody2D rb) bodies.Add(rb);
            if (c is Collider2D col) colliders.Add(col);
        }

        /// <summary>A fast body moves in sub-steps no longer than its smallest collider's half size, so it
        /// does not pass through a collider between two frames.</summary>
        internal static void Simulate(float dt)
        {
            int steps = 1;
            foreach (Rigidbody2D rb in bodies)
                if (!rb.destroyed && !rb.isKinematic)
                    foreach (Collider2D c in rb.GetComponents<Collider2D>())
                    {
                        Shape(c, out _, out Vector2 half, out _);
                        float reach = Math.Min(half.x, half.y);
                        if (reach > 0) steps = Math.Max(steps, (int)Math.Min(100, Math.Ceiling((rb.velocity + gravity * dt).magnitude * dt / reach)));
                    }
            for (int i = 0; i < steps; i++) Step(dt / steps);
        }

        static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            touching.RemoveWhere(p => !p.Item1.isActiveAndEnabled || !p.Item2.isActiveAndEnabled);
            var moving = new List<Rigidbody2D>();
            foreach (Rigidbody2D rb in bodies)
            {
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                rb.velocity += gravity * dt;
                // Only velocity moves the body: colliders never push bodies apart here, while in
                // Unity two colliders that are not triggers block each other.
                rb.transform.position += (Vector3)(rb.velocity * dt);
                moving.Add(rb);
            }
            foreach (Rigidbody2D rb in moving)
                foreach (Collider2D a in rb.GetComponents<Collider2D>())
                    foreach (Collider2D b in colliders.ToArray())
                    {
                        if (!a.isActiveAndEnabled || !b.isActiveAndEnabled || b.gameObject == rb.gameObject) continue;
                        var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                        if (!Overlap(a, b)) touching.Remove(key);
                        else if (touching.Add(key))
                        {
                            EngineHost.Dispatch(a.gameObject, "OnTriggerEnter2D", b, true, SendMessageOptions.DontRequireReceiver);
                            EngineHost.Dispatch(b.gameObject, "OnTriggerEnter2D", a, true, SendMessageOptions.DontRequireReceiver);
                        }
                    }
        }

        static void Shape(Collider2D c, out Vector2 center, out Vector2 half, out float radius)
        {
            Vector3 s = c.transform.lossyScale;
            // The center is always the transform position; Unity also adds the collider's offset,
            // which this stub lacks.
            center = c.transform.position;
            if (c is CircleCollider2D circle)
            {
                radius = circle.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                half = new Vector2(radius, radius);
            }
            else
            {
                Vector2 size = c is BoxCollider2D box ? box.size : Vector2.zero;
                half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
                radius = -1;
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Shape(a, out Vector2 ca, out Vector2 ha, out float ra);
            Shape(b, out Vector2 cb, out Vector2 hb, out float rb);
            if (ra >= 0 && rb >= 0) return (ca - cb).magnitude <= ra + rb;
            if (ra >= 0 || rb >= 0)
            {
                Vector2 cc = ra >= 0 ? ca : cb, bc = ra >= 0 ? cb : ca, bh = ra >= 0 ? hb : ha;
                var nearest = new Vector2(Mathf.Clamp(cc.x, bc.x - bh.x, bc.x + bh.x), Mathf.Clamp(cc.y, bc.y - bh.y, bc.y + bh.y));
                return (cc - nearest).magnitude <= Math.Max(ra, rb);
            }
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider { }
}
