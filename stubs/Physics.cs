// Stand-in for the Unity engine: plain 2D physics, bodies that move with drag, circle and box colliders, and their messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public Vector2 velocity;
        /// <summary>One physics step of a continuous force: force / mass x 0.02 s.</summary>
        public void AddForce(Vector2 force) => velocity += force * (0.02f / mass);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 center => transform.TransformPoint(offset);
        internal virtual bool Contains(Vector2 p) => false;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Contains(Vector2 p) => Vector2.Distance(p, center) <= worldRadius;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>The point nearest to p inside the box, as the box is placed, scaled and turned.</summary>
        internal Vector2 Nearest(Vector2 p)
        {
            var s = transform.lossyScale;
            float a = transform.rotation.eulerAngles.z, hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
            Vector2 l = Transform.Turn(p - center, -a);
            return center + (Vector2)Transform.Turn(new Vector2(Mathf.Clamp(l.x, -hx, hx), Mathf.Clamp(l.y, -hy, hy)), a);
        }
        internal override bool Contains(Vector2 p) => Vector2.Distance(Nearest(p), p) < 1e-4f;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Live() => Engine.All<Collider2D>().Where(c => c.enabled).ToList();

        /// <summary>The enabled collider that contains the point; where several do, the one with the lowest z.</summary>
        public static Collider2D OverlapPoint(Vector2 point) =>
            Live().Where(c => c.Contains(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.center, cb.center) < ca.worldRadius + cb.worldRadius;
            if (b is CircleCollider2D) (a, b) = (b, a);
            // Two boxes never overlap here, unlike Unity, which detects a box against a box.
            return a is CircleCollider2D c && b is BoxCollider2D box && Vector2.Distance(box.Nearest(c.center), c.center) < c.worldRadius;
        }

        internal static void Reset() => touching.Clear();

        /// <summary>Moves the bodies, then sends enters for new pairs before exits for ended ones.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var rb in Engine.All<Rigidbody2D>())
            {
                rb.velocity = rb.velocity * (1 / (1 + rb.drag * dt));
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            var cols = Live();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (cols[i].gameObject != cols[j].gameObject && Overlap(cols[i], cols[j])) now.Add((cols[i], cols[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                // A trigger pair gets its messages here even when neither object has a
                // Rigidbody2D, which Unity requires.
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    continue;
                }
                Bounce(a, b);
                a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
            }
            // Only trigger pairs get exit messages here; Unity also sends OnCollisionExit2D.
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList())
                if ((a.isTrigger || b.isTrigger) && a.Alive && b.Alive)
                {
                    a.gameObject.SendMessage("OnTriggerExit2D", b);
                    b.gameObject.SendMessage("OnTriggerExit2D", a);
                }
            touching = now;
        }

        /// <summary>Two bodies that close in exchange momentum along the line between their centres.</summary>
        static void Bounce(Collider2D a, Collider2D b)
        {
            var ra = a.GetComponent<Rigidbody2D>();
            var rb = b.GetComponent<Rigidbody2D>();
            if (ra == null || rb == null) return;
            var n = (b.center - a.center).normalized;
            float closing = Vector2.Dot(rb.velocity - ra.velocity, n);
            if (closing >= 0) return;
            // The factor 2 makes every bounce fully elastic here, unlike Unity's default material,
            // which has no bounce. Overlapping bodies are also not pushed apart.
            float j = -2 * closing / (1 / ra.mass + 1 / rb.mass);
            ra.velocity -= n * (j / ra.mass);
            rb.velocity += n * (j / rb.mass);
        }
    }
}
