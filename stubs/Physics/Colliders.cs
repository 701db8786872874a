// Stand-in for Unity's UnityEngine 2D physics components (Collider2D, BoxCollider2D, CircleCollider2D, Rigidbody2D, RaycastHit2D), written for this project's scripts; not Unity's code.
using System;

namespace UnityEngine
{
    // World shape of a collider or cast: an axis-aligned box (half extents h) grown by radius r about centre c.
    // A box has r = 0, a circle h = 0, a point both 0.
    internal struct Shape
    {
        public Vector2 c, h;
        public float r;
    }

    // The base is not abstract so that [RequireComponent(typeof(Collider2D))] can add one; a plain Collider2D has no shape
    // and is never hit.
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual bool GetShape(out Shape shape) { shape = default; return false; }

        // The Rigidbody2D on this object or a parent, or null.
        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();

        // Sweeps this collider's shape; hits sorted by distance, as many as results holds. Colliders that already overlap
        // are hit at distance 0. Skips this collider and those on the same Rigidbody2D. All layers (no collision matrix here).
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            if (!isActiveAndEnabled || !GetShape(out var shape)) return 0;
            var hits = Physics2D.Sweep(shape, direction, distance, -1, this);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }
    }

    // Axis-aligned: the four corners go through transform.TransformPoint (scale, 180° turns and 90° z-turns
    // come out right) and the box is their bounds.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool GetShape(out Shape shape)
        {
            var t = transform;
            Vector2 min = new Vector2(float.PositiveInfinity, float.PositiveInfinity), max = -min;
            for (int i = 0; i < 4; i++)
            {
                Vector2 p = t.TransformPoint(new Vector3(offset.x + size.x * ((i & 1) - 0.5f), offset.y + size.y * ((i >> 1) - 0.5f), 0));
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
            shape = new Shape { c = (min + max) * 0.5f, h = (max - min) * 0.5f };
            return true;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool GetShape(out Shape shape)
        {
            Vector3 s = transform.lossyScale;
            shape = new Shape { c = transform.TransformPoint(offset), r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) };
            return true;
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic }

    // Not simulated: it only groups colliders (a cast skips its own body's colliders, RaycastHit2D.transform is the body's).
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
    }

    public struct RaycastHit2D
    {
        Collider2D m_Collider;
        Vector2 m_Point;
        float m_Distance, m_Fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance, float fraction)
        {
            m_Collider = collider; m_Point = point; m_Distance = distance; m_Fraction = fraction;
        }

        public Collider2D collider => m_Collider;
        public Vector2 point => m_Point;
        public float distance => m_Distance;
        public float fraction => m_Fraction;

        // As in Unity: the Rigidbody2D's transform if the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                var b = m_Collider.body;
                return b != null ? b.transform : m_Collider.transform;
            }
        }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
}
