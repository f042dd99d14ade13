// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, Physics2D): axis-aligned boxes, gravity,
// solid colliders that stop a body, queries and trigger messages. Enough for the runner's level; not
// Unity's physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float linearVelocityX, linearVelocityY, gravityScale = 1;
    }

    /// <summary>
    /// A box of size around its transform's position.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal Vector2 min => (Vector2)transform.position - size * 0.5f;
        internal Vector2 max => (Vector2)transform.position + size * 0.5f;

        /// <summary>
        /// Boxes must overlap by more than 0.001 on both axes, so a body resting edge on edge on a
        /// floor does not touch it.
        /// </summary>
        internal bool Touches(Collider2D other) =>
            min.x < other.max.x - 1e-3f && other.min.x < max.x - 1e-3f && min.y < other.max.y - 1e-3f && other.min.y < max.y - 1e-3f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        private static IEnumerable<Collider2D> Live(int layerMask = -1) =>
            PlayerLoop.All<Collider2D>().Where(c => PlayerLoop.Live(c) && (layerMask & 1 << c.gameObject.layer) != 0);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => Live(layerMask).FirstOrDefault(c =>
        {
            float dx = Math.Max(Math.Max(c.min.x - point.x, point.x - c.max.x), 0);
            float dy = Math.Max(Math.Max(c.min.y - point.y, point.y - c.max.y), 0);
            return dx * dx + dy * dy <= radius * radius;
        });

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (var c in Live(layerMask))
            {
                float enter = 0, exit = distance;
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                    float low = axis == 0 ? c.min.x : c.min.y, high = axis == 0 ? c.max.x : c.max.y;
                    if (d == 0)
                    {
                        if (o < low || o > high) exit = -1;
                        continue;
                    }
                    enter = Math.Max(enter, Math.Min((low - o) / d, (high - o) / d));
                    exit = Math.Min(exit, Math.Max((low - o) / d, (high - o) / d));
                }
                if (enter <= exit && enter < nearest) { nearest = enter; hit.collider = c; }
            }
            return hit;
        }

        /// <summary>
        /// One fixed step: gravity and velocity move each body, solid colliders stop it, then each
        /// trigger overlap that starts or ends is told to the behaviours of both objects.
        /// </summary>
        internal static void Simulate()
        {
            foreach (var body in PlayerLoop.All<Rigidbody2D>().Where(r => r.gameObject.activeInHierarchy))
            {
                body.linearVelocityY -= 9.81f * body.gravityScale * Time.fixedDeltaTime;
                Move(body, new Vector3(body.linearVelocityX * Time.fixedDeltaTime, 0));
                Move(body, new Vector3(0, body.linearVelocityY * Time.fixedDeltaTime));
            }
            var colliders = Live().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Touches(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            var was = touching;
            touching = now;
            // Trigger messages are sent for any trigger overlap, even when neither object has a
            // Rigidbody2D, which Unity requires before it sends them.
            foreach (var pair in now.Except(was)) Tell(pair, "OnTriggerEnter2D");
            foreach (var pair in was.Except(now)) Tell(pair, "OnTriggerExit2D");
        }

        private static void Move(Rigidbody2D body, Vector3 step)
        {
            body.transform.position += step;
            var box = body.GetComponent<Collider2D>();
            if (box == null || box.isTrigger || !box.enabled) return;
            foreach (var solid in Live().Where(c => !c.isTrigger && c != box && c.Touches(box)))
            {
                var p = body.transform.position;
                if (step.x > 0) p.x = solid.min.x - box.size.x / 2;
                if (step.x < 0) p.x = solid.max.x + box.size.x / 2;
                if (step.y > 0) p.y = solid.min.y - box.size.y / 2;
                if (step.y < 0) p.y = solid.max.y + box.size.y / 2;
                body.transform.position = p;
                if (step.x != 0) body.linearVelocityX = 0;
                else body.linearVelocityY = 0;
            }
        }

        private static void Tell((Collider2D a, Collider2D b) pair, string message)
        {
            foreach (var m in pair.a.gameObject.components.OfType<MonoBehaviour>().Where(PlayerLoop.Live).ToList())
                PlayerLoop.Call(m, message, pair.b);
            foreach (var m in pair.b.gameObject.components.OfType<MonoBehaviour>().Where(PlayerLoop.Live).ToList())
                PlayerLoop.Call(m, message, pair.a);
        }
    }
}
