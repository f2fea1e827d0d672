// A stand-in for the Unity engine, not Unity: 2D physics as plain axis-aligned box overlaps, with trigger
// messages, written from what the game's scripts call. Every overlap is a trigger; nothing blocks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
    }

    public class Collider2D : Component
    {
        internal virtual IEnumerable<Bounds> Boxes() => Enumerable.Empty<Bounds>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// This box ignores the transform's scale and rotation and any offset, unlike Unity, where
        /// bounds follow all three.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, size);

        internal override IEnumerable<Bounds> Boxes()
        {
            yield return bounds;
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).FirstOrDefault(c => c.Boxes().Any(b => Near(point, b, radius)));

        // without a mask, layer 2 (Ignore Raycast) is skipped
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = ~4) =>
            Colliders(layerMask).Where(c => c.Boxes().Any(b => Touch(b, new Bounds(point, size)))).ToArray();

        static IEnumerable<Collider2D> Colliders(int layerMask = ~0) =>
            Host.All<Collider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0);

        static bool Touch(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x && Math.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y;

        static bool Near(Vector2 p, Bounds b, float radius)
        {
            float dx = Math.Max(Math.Abs(p.x - b.center.x) - b.size.x / 2, 0), dy = Math.Max(Math.Abs(p.y - b.center.y) - b.size.y / 2, 0);
            return dx * dx + dy * dy < radius * radius;
        }

        static Transform Root(Transform t) => t.parent is null ? t : Root(t.parent);

        // Enter on the first step two colliders overlap, Stay after, Exit when they part or one is gone;
        // colliders under the same root are one body and never touch
        internal static void Simulate()
        {
            Collider2D[] all = Colliders().ToArray();
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !all.Contains(p.Item1) || !all.Contains(p.Item2)).ToArray())
            {
                contacts.Remove((a, b));
                Tell(a, b, "OnTriggerExit2D");
            }
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (Root(a.transform) != Root(b.transform) && a.Boxes().Any(x => b.Boxes().Any(y => Touch(x, y))))
                    {
                        Tell(a, b, contacts.Add((a, b)) ? "OnTriggerEnter2D" : "OnTriggerStay2D");
                    }
                    else if (contacts.Remove((a, b)))
                    {
                        Tell(a, b, "OnTriggerExit2D");
                    }
                }
            }
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            Host.Send(a.gameObject, message, b);
            Host.Send(b.gameObject, message, a);
        }
    }
}
