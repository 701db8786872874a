// Stand-in for Unity's UnityEngine.Physics2D queries, written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Queries run on real geometry: the cast shape is swept along the direction against every enabled collider
    // (axis-aligned boxes and circles) on an active object whose layer is in the mask. Triggers are hit too (Unity's
    // default). A collider the shape already overlaps is hit at distance 0.
    // Surfaces that are only touched (within Skin) count only when the cast moves into them, so a box resting on a
    // floor hits it at 0 when cast downward but not when cast sideways or upward.
    public static class Physics2D
    {
        const float Skin = 1e-4f;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            First(new Shape { c = origin }, direction, distance, layerMask);

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) =>
            First(new Shape { c = start }, end - start, (end - start).magnitude, layerMask);

        // angle is ignored (boxes stay axis-aligned).
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            First(Box(origin, size), direction, distance, layerMask);

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Sweep(Box(origin, size), direction, distance, layerMask, null).ToArray();

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Sweep(new Shape { c = origin, r = Math.Abs(radius) }, direction, distance, layerMask, null).ToArray();

        static Shape Box(Vector2 c, Vector2 size) => new Shape { c = c, h = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f };

        static RaycastHit2D First(Shape a, Vector2 direction, float distance, int mask)
        {
            var hits = Sweep(a, direction, distance, mask, null);
            return hits.Count > 0 ? hits[0] : default;
        }

        // All hits sorted by distance (ties keep registry order). self (a Collider2D.Cast) and colliders on its
        // Rigidbody2D are skipped.
        internal static List<RaycastHit2D> Sweep(Shape a, Vector2 direction, float distance, int mask, Collider2D self)
        {
            Vector2 d = direction.normalized;
            if (float.IsNaN(distance) || distance < 0) distance = 0;
            Rigidbody2D body = (object)self != null ? self.body : null;
            var hits = new List<RaycastHit2D>();
            foreach (var col in Object.FindObjectsOfType<Collider2D>())
            {
                if (!col.isActiveAndEnabled || (mask & (1 << col.gameObject.layer)) == 0 || !col.GetShape(out var b)) continue;
                if ((object)self != null && (ReferenceEquals(col, self) || body != null && col.body == body)) continue;
                if (!Hit(a, d, distance, b, out float t, out Vector2 p)) continue;
                float fraction = distance > 0 && !float.IsInfinity(distance) ? t / distance : 0;
                hits.Add(new RaycastHit2D(col, p, t, fraction));
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        // Sweep of a against b: a ray from a's centre against the Minkowski sum (centre b.c, half a.h + b.h, radius
        // a.r + b.r). The decision uses that shape shrunk by Skin; distance and contact point come from the entry into the true shape.
        static bool Hit(Shape a, Vector2 d, float maxDistance, Shape b, out float t, out Vector2 point)
        {
            Vector2 p = a.c - b.c, h = a.h + b.h;
            float r = a.r + b.r;
            Vector2 hs = h;
            float rs = r - Skin;
            if (rs < 0) { hs = new Vector2(Math.Max(h.x + rs, 0), Math.Max(h.y + rs, 0)); rs = 0; }
            t = 0; point = default;
            if (Inside(p, hs, rs))
            {
                point = OverlapPoint(a, b);
                return true;
            }
            if ((d.x == 0 && d.y == 0) || !Enter(p, d, hs, rs, out _, out Vector2 n)) return false;
            if (Enter(p, d, h, r, out float tt, out Vector2 nt)) { t = tt; n = nt; }
            if (t > maxDistance) return false;
            point = ContactPoint(a, b, a.c + d * t, n);
            return true;
        }

        // Strictly inside the rounded box around the origin.
        internal static bool Inside(Vector2 p, Vector2 h, float r)
        {
            float ax = Math.Abs(p.x), ay = Math.Abs(p.y);
            if (ax < h.x + r && ay < h.y || ax < h.x && ay < h.y + r) return true;
            float dx = ax - h.x, dy = ay - h.y;
            return r > 0 && dx * dx + dy * dy < r * r;
        }

        // First t >= 0 at which the ray p + d t is in the closed rounded box (two crossed boxes and four corner circles),
        // with the outward normal there. A ray that only grazes it, or starts on it moving out, does not enter.
        static bool Enter(Vector2 p, Vector2 d, Vector2 h, float r, out float t, out Vector2 n)
        {
            t = float.PositiveInfinity; n = default;
            Slab(p, d, new Vector2(h.x + r, h.y), ref t, ref n);
            if (r > 0)
            {
                Slab(p, d, new Vector2(h.x, h.y + r), ref t, ref n);
                for (int i = 0; i < 4; i++)
                    Circle(p - new Vector2((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y), d, r, ref t, ref n);
            }
            return !float.IsPositiveInfinity(t);
        }

        static void Slab(Vector2 p, Vector2 d, Vector2 h, ref float best, ref Vector2 bestN)
        {
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            Vector2 n = default;
            for (int i = 0; i < 2; i++)
            {
                float pi = i == 0 ? p.x : p.y, di = i == 0 ? d.x : d.y, hi = i == 0 ? h.x : h.y;
                if (di == 0)
                {
                    if (Math.Abs(pi) > hi) return;
                    continue;
                }
                float lo = (-hi - pi) / di, hiT = (hi - pi) / di;
                if (lo > hiT) (lo, hiT) = (hiT, lo);
                if (lo > t0) { t0 = lo; n = i == 0 ? new Vector2(-Math.Sign(di), 0) : new Vector2(0, -Math.Sign(di)); }
                t1 = Math.Min(t1, hiT);
            }
            if (t1 <= t0 || t1 <= 0) return;
            t0 = Math.Max(t0, 0);
            if (t0 < best) { best = t0; bestN = n; }
        }

        static void Circle(Vector2 f, Vector2 d, float r, ref float best, ref Vector2 bestN)
        {
            float b = f.x * d.x + f.y * d.y, k = f.x * f.x + f.y * f.y - r * r, t = 0;
            if (k >= 0)
            {
                float disc = b * b - k;
                if (b >= 0 || disc <= 0) return;
                t = Math.Max(-b - (float)Math.Sqrt(disc), 0);
            }
            if (t < best)
            {
                best = t;
                Vector2 q = f + d * t;
                bestN = q.sqrMagnitude > 0 ? q.normalized : -d;
            }
        }

        // Where a and b meet when a, moved to q, touches b along normal n (pointing from b to a).
        static Vector2 ContactPoint(Shape a, Shape b, Vector2 q, Vector2 n)
        {
            if (b.r > 0) return b.c + n * b.r;
            if (a.h == Vector2.zero) return q - n * a.r;
            // two boxes: middle of the shared stretch of the touching faces
            if (Math.Abs(n.x) >= Math.Abs(n.y))
                return new Vector2(b.c.x + Math.Sign(n.x) * b.h.x, Mid(q.y, a.h.y, b.c.y, b.h.y));
            return new Vector2(Mid(q.x, a.h.x, b.c.x, b.h.x), b.c.y + Math.Sign(n.y) * b.h.y);
        }

        static float Mid(float c1, float h1, float c2, float h2) => (Math.Max(c1 - h1, c2 - h2) + Math.Min(c1 + h1, c2 + h2)) * 0.5f;

        // For a start inside b: the middle of the overlap of two boxes, else the point of one shape nearest the other's centre.
        static Vector2 OverlapPoint(Shape a, Shape b)
        {
            if (a.r == 0 && b.r == 0) return new Vector2(Mid(a.c.x, a.h.x, b.c.x, b.h.x), Mid(a.c.y, a.h.y, b.c.y, b.h.y));
            return a.h == Vector2.zero ? Nearest(b, a.c) : Nearest(a, b.c);
        }

        static Vector2 Nearest(Shape s, Vector2 q)
        {
            if (s.r == 0) return new Vector2(Math.Clamp(q.x, s.c.x - s.h.x, s.c.x + s.h.x), Math.Clamp(q.y, s.c.y - s.h.y, s.c.y + s.h.y));
            Vector2 v = q - s.c;
            return v.sqrMagnitude <= s.r * s.r ? q : s.c + v.normalized * s.r;
        }
    }
}
