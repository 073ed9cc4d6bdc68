// Stand-in for the Unity engine's Physics, RaycastHit and Collision (UnityEngine): queries and contacts on collider bounds.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    /// <summary>
    /// Only the other collider is filled in. Unity's Collision also carries contact points,
    /// impulse, relative velocity, rigidbody and game object.
    /// </summary>
    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        private const float ContactOffset = 0.01f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>();

        static Physics()
        {
            EngineHost.OnReset += Reset;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Cast(origin, direction, 0f, maxDistance, out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            bool hit = Cast(ray.origin, ray.direction, radius, maxDistance, out hitInfo);
            hitInfo.point -= hitInfo.normal * radius;
            return hit;
        }

        /// <summary>
        /// Box and capsule colliders are tested by their world-axis box. This can report colliders
        /// that Unity's exact shape test would leave out, for example near the corners of a rotated
        /// box.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (SphereTouches(c.GetShape(), position, radius))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        private static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            contacts.Clear();
        }

        /// <summary>
        /// Bodies are integrated first, then every pair of enabled colliders is checked once.
        /// Touching pairs are recorded with their trigger flag, and the set is compared with the
        /// previous step's to choose Enter, Stay or Exit messages. Unity runs a full solver, and
        /// this stub only separates overlapping boxes and spheres by their bounds.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Integrate(dt);
            }

            List<Collider> live = LiveColliders();
            int n = live.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            ColliderShape[] shapes = new ColliderShape[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = live[i].attachedRigidbody;
                shapes[i] = live[i].GetShape();
            }
            Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || (ra != null && ra == rb))
                    {
                        continue;
                    }
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    if (trigger ? !Touching(shapes[i], shapes[j], 0f) : (!Dynamic(ra) && !Dynamic(rb)) || !Touching(shapes[i], shapes[j], ContactOffset))
                    {
                        continue;
                    }
                    if (!trigger && Separate(shapes[i], ra, shapes[j], rb))
                    {
                        for (int k = 0; k < n; k++)
                        {
                            if (bodies[k] != null && (bodies[k] == ra || bodies[k] == rb))
                            {
                                shapes[k] = live[k].GetShape();
                            }
                        }
                    }
                    now[new Pair(live[i], live[j])] = trigger;
                }
            }

            Dictionary<Pair, bool> before = contacts;
            contacts = now;
            foreach (KeyValuePair<Pair, bool> entry in now)
            {
                Notify(entry.Key, entry.Value, before.ContainsKey(entry.Key) ? "Stay" : "Enter");
            }
            HashSet<Collider> alive = new HashSet<Collider>(live);
            foreach (KeyValuePair<Pair, bool> entry in before)
            {
                if (!now.ContainsKey(entry.Key) && alive.Contains(entry.Key.a) && alive.Contains(entry.Key.b))
                {
                    Notify(entry.Key, entry.Value, "Exit");
                }
            }
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled)
                {
                    live.Add(c);
                }
            }
            return live;
        }

        private static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            float best = maxDistance;
            int ignoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
            foreach (Collider c in LiveColliders())
            {
                if (c.gameObject.layer == ignoreRaycast)
                {
                    continue;
                }
                float distance;
                Vector3 normal;
                if (c.RayHit(origin, dir, radius, out distance, out normal) && distance <= best)
                {
                    best = distance;
                    hitInfo.collider = c;
                    hitInfo.distance = distance;
                    hitInfo.normal = normal;
                    hitInfo.point = origin + dir * distance;
                }
            }
            return hitInfo.collider != null;
        }

        private static bool Dynamic(Rigidbody body)
        {
            return body != null && !body.isKinematic;
        }

        private static bool SphereTouches(ColliderShape s, Vector3 center, float radius)
        {
            if (s.sphere)
            {
                return (s.center - center).sqrMagnitude <= (radius + s.radius) * (radius + s.radius);
            }
            Vector3 closest = Vector3.Min(Vector3.Max(center, s.min), s.max);
            return (closest - center).sqrMagnitude <= radius * radius;
        }

        private static bool Touching(ColliderShape a, ColliderShape b, float offset)
        {
            if (a.sphere)
            {
                return SphereTouches(b, a.center, a.radius + offset);
            }
            if (b.sphere)
            {
                return SphereTouches(a, b.center, b.radius + offset);
            }
            for (int i = 0; i < 3; i++)
            {
                if (a.min[i] >= b.max[i] + offset || b.min[i] >= a.max[i] + offset)
                {
                    return false;
                }
            }
            return true;
        }

        // Pushes the moving bodies apart along the axis of least overlap; true when something moved.
        private static bool Separate(ColliderShape a, Rigidbody ra, ColliderShape b, Rigidbody rb)
        {
            int axis = -1;
            float depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Math.Min(a.max[i], b.max[i]) - Math.Max(a.min[i], b.min[i]);
                if (overlap <= 0f)
                {
                    return false;
                }
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = i;
                }
            }
            float sign = a.center[axis] < b.center[axis] ? -1f : 1f;
            bool moveA = Dynamic(ra), moveB = Dynamic(rb);
            float share = moveA && moveB ? 0.5f : 1f;
            if (moveA)
            {
                Push(ra, axis, sign, depth * share);
            }
            if (moveB)
            {
                Push(rb, axis, -sign, depth * share);
            }
            return true;
        }

        /// <summary>
        /// The response only moves the transform out of the overlap and zeroes the velocity
        /// component heading into the other shape. There is no bounce, friction or mass weighting,
        /// unlike Unity's contact solver.
        /// </summary>
        private static void Push(Rigidbody body, int axis, float sign, float amount)
        {
            Vector3 offset = Vector3.zero;
            offset[axis] = sign * amount;
            body.transform.position += offset;
            Vector3 v = body.velocity;
            if (v[axis] * sign < 0f)
            {
                v[axis] = 0f;
                body.velocity = v;
            }
        }

        private static void Notify(Pair pair, bool trigger, string phase)
        {
            if (trigger)
            {
                Send(pair.a, "OnTrigger" + phase, pair.b);
                Send(pair.b, "OnTrigger" + phase, pair.a);
                return;
            }
            Send(pair.a, "OnCollision" + phase, new Collision { collider = pair.b });
            Send(pair.b, "OnCollision" + phase, new Collision { collider = pair.a });
        }

        private static void Send(Collider self, string message, object argument)
        {
            if (self == null || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            GameObject target = self.gameObject;
            target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != target && body.gameObject.activeInHierarchy)
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider a;
            public readonly Collider b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b)) || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
