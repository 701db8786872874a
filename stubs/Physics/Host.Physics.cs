// Stand-in for Unity's 2D trigger messages (OnTriggerEnter2D, OnTriggerStay2D, OnTriggerExit2D), written for this project's scripts; not Unity's code.
// Differences from Unity, on purpose: no Rigidbody2D is needed and the layer collision matrix holds only the project's
// one rule (the "Pickups" layer meets the "Player" layer alone), so every other pair of overlapping colliders with at
// least one trigger counts (except two colliders on one GameObject or on one Rigidbody2D), and each message goes to the
// collider's own GameObject only. Touching edges do not count as overlapping.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Host
    {
        // Pairs that overlapped after the previous fixed step.
        static HashSet<TriggerPair> triggerPairs = new HashSet<TriggerPair>();
        static readonly int pickups = LayerMask.NameToLayer("Pickups"), player = LayerMask.NameToLayer("Player");

        static partial void StepPhysics()
        {
            var live = new List<(Collider2D col, Shape shape, Rigidbody2D body)>();
            foreach (var col in Object.FindObjectsOfType<Collider2D>())
                if (col.isActiveAndEnabled && col.GetShape(out var s)) live.Add((col, s, col.body));

            var now = new HashSet<TriggerPair>();
            for (int i = 0; i < live.Count; i++)
            {
                var (a, sa, ba) = live[i];
                if (!a.isTrigger) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    var (b, sb, bb) = live[j];
                    if (j == i || b.isTrigger && j < i) continue; // two triggers pair once
                    if (ReferenceEquals(a.gameObject, b.gameObject) || ba != null && ReferenceEquals(ba, bb)) continue;
                    if (!Meets(a, b) || !Meets(b, a)) continue;
                    if (Physics2D.Inside(sa.c - sb.c, sa.h + sb.h, sa.r + sb.r)) now.Add(new TriggerPair(a, b));
                }
            }

            var before = triggerPairs;
            triggerPairs = now;
            foreach (var p in before)
                if (!now.Contains(p)) p.Send("OnTriggerExit2D");
            foreach (var p in now)
                p.Send(before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        }

        static bool Meets(Collider2D x, Collider2D y) => x.gameObject.layer != pickups || y.gameObject.layer == player;

        readonly struct TriggerPair : System.IEquatable<TriggerPair>
        {
            readonly Collider2D a, b;

            public TriggerPair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }

            // Each side hears about the other while its own collider still exists and its object is active.
            public void Send(string message)
            {
                if (Alive(a)) a.gameObject.SendMessageToBehaviours(message, b);
                if (Alive(b)) b.gameObject.SendMessageToBehaviours(message, a);
            }

            static bool Alive(Collider2D c) => c != null && c.gameObject.activeInHierarchy;

            public bool Equals(TriggerPair o) =>
                ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a);
            public override bool Equals(object o) => o is TriggerPair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }
    }
}
