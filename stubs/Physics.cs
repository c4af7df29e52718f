// Stand-in for Unity's physics, so that the game's scripts can run without the engine: colliders
// are spheres around their object's position, trigger messages are sent by overlap,
// CharacterController moves over the ground y = 0 and stops at solids, and Physics.Raycast finds
// the nearest collider that a ray enters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
        public bool enabled = true;

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class CharacterController : Collider
    {
        public bool isGrounded;

        /// <summary>
        /// Moves the horizontal part, then the vertical part, each as far as it goes before the
        /// controller touches a solid; the ground stops it at y = 0.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position;
            Vector3 across = new Vector3(motion.x, 0, motion.z);
            p += across * Reach(p, across);
            Vector3 down = new Vector3(0, motion.y, 0);
            float t = Reach(p, down);
            if (motion.y < 0)
            {
                t = Math.Min(t, Math.Max(p.y, 0) / -motion.y);
            }
            isGrounded = motion.y < 0 && t < 1;
            transform.position = p + down * t;
        }

        /// <summary>
        /// The part of the motion that can be made before touching a solid collider of another
        /// object; none while touching one and moving into it.
        /// </summary>
        float Reach(Vector3 p, Vector3 motion)
        {
            float reach = 1;
            float a = Vector3.Dot(motion, motion);
            if (a == 0) return reach;
            foreach (Collider c in Physics.Colliders().Where(c => !c.isTrigger && c.gameObject != gameObject))
            {
                Vector3 d = p - c.transform.position;
                float r = radius + c.radius;
                float b = Vector3.Dot(d, motion);
                float e = Vector3.Dot(d, d) - r * r;
                if (b >= 0) continue;
                if (e <= 1e-4f) return 0;
                float disc = b * b - a * e;
                if (disc >= 0) reach = Math.Min(reach, (-b - MathF.Sqrt(disc)) / a);
            }
            return reach;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> Colliders() => Engine.objects.SelectMany(o => o.components.OfType<Collider>()).Where(c => c.Live);

        /// <summary>
        /// The nearest collider that the ray enters within maxDistance; one that holds the origin
        /// is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (Collider c in Colliders())
            {
                Vector3 d = origin - c.transform.position;
                float b = Vector3.Dot(d, direction);
                float e = Vector3.Dot(d, d) - c.radius * c.radius;
                float disc = b * b - e;
                if (e < 0 || b > 0 || disc < 0) continue;
                float t = -b - MathF.Sqrt(disc);
                if (t <= maxDistance)
                {
                    maxDistance = t;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Sends OnTriggerEnter, OnTriggerStay and OnTriggerExit for each pair of colliders of two
        /// objects, one of them a trigger, that begin, go on or stop overlapping.
        /// </summary>
        internal static void Step()
        {
            List<Collider> all = Colliders().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider, Collider) pair in now)
            {
                Tell(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live))
            {
                Tell(pair, "OnTriggerExit");
            }
            touching = now;
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            Send(pair.a, pair.b, message);
            Send(pair.b, pair.a, message);
        }

        static void Send(Collider to, Collider other, string message)
        {
            foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (to.Live && Engine.Runs(m)) m.Send(message, other);
            }
        }
    }
}
