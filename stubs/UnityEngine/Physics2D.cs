// Stands in for Unity's 2D physics: colliders, Rigidbody2D fields, and a per-frame overlap pass raising OnTriggerEnter2D / OnCollisionEnter2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    // Keeps its body type; there is no simulated motion, so a force moves nothing.
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public void AddForce(Vector2 force) { }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal abstract Rect Box();
        internal Vector2 Center() { var t = transform; var s = t.lossyScale; return (Vector2)t.position + new Vector2(offset.x * s.x, offset.y * s.y); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box is axis-aligned and ignores the transform's rotation, as the circle and edge
        /// boxes do too, unlike Unity, which rotates box and edge colliders with their transform.
        /// </summary>
        internal override Rect Box()
        {
            var s = transform.lossyScale; var c = Center();
            float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
            return new Rect(c.x - w / 2, c.y - h / 2, w, h);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius() { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        internal override Rect Box() { var c = Center(); float r = WorldRadius(); return new Rect(c.x - r, c.y - r, 2 * r, 2 * r); }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Rect Box()
        {
            var s = transform.lossyScale; var c = Center();
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var p in points)
            {
                float x = c.x + p.x * s.x, y = c.y + p.y * s.y;
                x0 = Math.Min(x0, x); y0 = Math.Min(y0, y); x1 = Math.Max(x1, x); y1 = Math.Max(y1, y);
            }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        static HashSet<long> touching = new HashSet<long>();
        static HashSet<long> next = new HashSet<long>();
        static readonly List<(Collider2D c, Rect box)> live = new List<(Collider2D, Rect)>();

        internal static void Clear() => touching.Clear();

        internal static void Step()
        {
            live.Clear();
            foreach (var c in EngineLoop.colliders)
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy) live.Add((c, c.Box()));
            live.Sort((a, b) => a.box.x.CompareTo(b.box.x));
            next.Clear();
            var fresh = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                var (a, ra) = live[i];
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (b, rb) = live[j];
                    if (rb.x > ra.xMax) break;
                    if (a.gameObject == (object)b.gameObject || !Overlap(a, ra, b, rb)) continue;
                    int ia = a.instanceId, ib = b.instanceId;
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    next.Add(key);
                    if (!touching.Contains(key)) fresh.Add((a, b));
                }
            }
            (touching, next) = (next, touching);
            foreach (var (a, b) in fresh)
            {
                // Trigger messages go out even when neither object has a Rigidbody2D, unlike
                // Unity, which sends them only when at least one of the pair has an attached
                // Rigidbody2D.
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else if (!(a.attachedRigidbody is null) || !(b.attachedRigidbody is null))
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a });
                    Send(b, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b });
                }
            }
        }

        static void Send(Collider2D target, string message, object arg)
        {
            if (target.destroyed || !target.gameObject.activeInHierarchy) return;
            target.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver, true);
        }

        static bool Overlap(Collider2D a, Rect ra, Collider2D b, Rect rb)
        {
            if (ra.xMax < rb.xMin || rb.xMax < ra.xMin || ra.yMax < rb.yMin || rb.yMax < ra.yMin) return false;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (ca.Center() - cb.Center()).magnitude <= ca.WorldRadius() + cb.WorldRadius();
            if (a is CircleCollider2D c1) return CircleBox(c1, rb);
            if (b is CircleCollider2D c2) return CircleBox(c2, ra);
            return true;
        }

        static bool CircleBox(CircleCollider2D c, Rect r)
        {
            var p = c.Center();
            float dx = p.x - Mathf.Clamp(p.x, r.xMin, r.xMax), dy = p.y - Mathf.Clamp(p.y, r.yMin, r.yMax);
            return dx * dx + dy * dy <= c.WorldRadius() * c.WorldRadius();
        }
    }
}
