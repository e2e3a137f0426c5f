// Part of the engine stand-in: 2D bodies, box colliders turned with their transform, circle colliders, overlap messages.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Simulate adds gravity and the force gathered by AddForce to each body's velocity, clears
    /// that force, and moves and turns the body's transform. It then tests every pair of enabled
    /// colliders where at least one has a body on its object or a parent and the two do not share
    /// one body. Found pairs are matched against the previous step's contacts to send Enter, Stay
    /// or Exit messages, trigger or collision, to both sides. Unlike Unity, nothing pushes
    /// overlapping solid colliders apart, so bodies pass through each other and only get messages.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, mass = 1, gravityScale = 1;
        internal Vector2 force;
        public void AddForce(Vector2 f) => force += f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual bool Round => false;
        // Half extents of the box along its right and up; for a circle both are its radius.
        internal virtual Vector2 Half => Vector2.zero;

        // A world point in the box's turned frame, from its centre.
        Vector2 Local(Vector2 p)
        {
            Vector2 d = p - (Vector2)transform.position;
            return new Vector2(Vector2.Dot(d, transform.right), Vector2.Dot(d, transform.up));
        }

        // Half the box's width measured along a world axis.
        float Reach(Vector2 axis)
        {
            Vector2 h = Half;
            return h.x * Mathf.Abs(Vector2.Dot(transform.right, axis)) + h.y * Mathf.Abs(Vector2.Dot(transform.up, axis));
        }

        internal Rigidbody2D Body()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var b = t.GetComponent<Rigidbody2D>();
                if (b != null) return b;
            }
            return null;
        }

        internal bool Contains(Vector2 p)
        {
            Vector2 h = Half;
            if (Round) return (p - (Vector2)transform.position).sqrMagnitude <= h.x * h.x;
            Vector2 l = Local(p);
            return Mathf.Abs(l.x) <= h.x && Mathf.Abs(l.y) <= h.y;
        }

        internal bool Overlaps(Collider2D o)
        {
            if (Round && !o.Round) return o.Overlaps(this);
            Vector2 p = transform.position, q = o.transform.position, h = Half, k = o.Half;
            if (Round) return (p - q).sqrMagnitude < (h.x + k.x) * (h.x + k.x);
            if (o.Round)
            {
                Vector2 l = Local(q), c = new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y));
                return (l - c).sqrMagnitude < k.x * k.x;
            }
            // Two boxes overlap when no axis of either separates them.
            foreach (Vector2 n in new Vector2[] { transform.right, transform.up, o.transform.right, o.transform.up })
                if (Mathf.Abs(Vector2.Dot(q - p, n)) >= Reach(n) + o.Reach(n)) return false;
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half
        {
            get { var s = transform.lossyScale; return new Vector2(size.x * Mathf.Abs(s.x) / 2, size.y * Mathf.Abs(s.y) / 2); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Round => true;
        internal override Vector2 Half
        {
            get { var s = transform.lossyScale; float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); return new Vector2(r, r); }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        class Contact
        {
            public Collider2D a, b;
            public GameObject ga, gb, ba, bb;
            public bool trigger, seen;
        }
        static readonly List<Contact> contacts = new List<Contact>();
        static bool Same(Contact c, Collider2D a, Collider2D b) => ReferenceEquals(c.a, a) && ReferenceEquals(c.b, b);

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in Engine.LiveObjects())
                foreach (var c in go.GetComponents<Collider2D>())
                    if (c.enabled) list.Add(c);
            return list;
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var c in Colliders())
                if (c.Contains(point)) return c;
            return null;
        }

        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var go in Engine.LiveObjects())
                foreach (var b in go.GetComponents<Rigidbody2D>())
                {
                    b.velocity += (gravity * b.gravityScale + b.force / b.mass) * dt;
                    b.force = Vector2.zero;
                    var t = b.transform;
                    t.position += new Vector3(b.velocity.x * dt, b.velocity.y * dt, 0);
                    if (b.angularVelocity != 0)
                        t.rotation = Quaternion.AngleAxis(b.angularVelocity * dt, Vector3.forward) * t.rotation;
                }

            var cols = Colliders();
            var bodies = cols.ConvertAll(c => c.Body());
            var found = new List<Contact>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody2D bi = bodies[i], bj = bodies[j];
                    if ((bi == null && bj == null) || (bi != null && ReferenceEquals(bi, bj)) || !cols[i].Overlaps(cols[j])) continue;
                    found.Add(new Contact
                    {
                        a = cols[i], b = cols[j], ga = cols[i].gameObject, gb = cols[j].gameObject,
                        ba = bi == null ? null : bi.gameObject, bb = bj == null ? null : bj.gameObject,
                        trigger = cols[i].isTrigger || cols[j].isTrigger
                    });
                }

            foreach (var c in contacts) c.seen = false;
            foreach (var n in found)
            {
                var old = contacts.Find(c => Same(c, n.a, n.b) || Same(c, n.b, n.a));
                if (old != null && old.trigger != n.trigger)
                {
                    Notify(old, "Exit2D");
                    contacts.Remove(old);
                    old = null;
                }
                if (old == null) { contacts.Add(n); n.seen = true; Notify(n, "Enter2D"); }
                else { old.seen = true; Notify(old, "Stay2D"); }
            }
            foreach (var c in contacts.FindAll(c => !c.seen))
            {
                contacts.Remove(c);
                Notify(c, "Exit2D");
            }
        }

        // Each side's object, and its body's object when that is another one, hears of the other collider.
        static void Notify(Contact c, string phase)
        {
            string msg = (c.trigger ? "OnTrigger" : "OnCollision") + phase;
            Send(c.ga, c.ba, msg, c.trigger ? c.b : new Collision2D { gameObject = c.gb, collider = c.b });
            Send(c.gb, c.bb, msg, c.trigger ? c.a : new Collision2D { gameObject = c.ga, collider = c.a });
        }

        static void Send(GameObject go, GameObject body, string msg, object arg)
        {
            if (go) Engine.Send(go, msg, arg);
            if (body && !ReferenceEquals(body, go)) Engine.Send(body, msg, arg);
        }
    }
}
