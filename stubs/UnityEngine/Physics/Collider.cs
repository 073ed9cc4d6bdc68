// Stand-in for the Unity engine's colliders (UnityEngine): shapes reduced to world-space boxes and spheres.
using System;

namespace UnityEngine
{
    internal struct ColliderShape
    {
        public Vector3 min;
        public Vector3 max;
        public Vector3 center;
        public float radius;
        public bool sphere;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// The box is computed even when the collider is disabled or its object is inactive. Unity
        /// reports an empty bounding box in that case.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                ColliderShape s = GetShape();
                return new Bounds((s.min + s.max) * 0.5f, s.max - s.min);
            }
        }

        internal abstract ColliderShape GetShape();

        /// <summary>
        /// A rotated local box is widened to the world-axis box around its eight transformed
        /// corners. Casts and contacts against box and capsule colliders therefore use that larger
        /// axis-aligned box, where Unity tests the oriented shape.
        /// </summary>
        internal ColliderShape BoxFromLocal(Vector3 localCenter, Vector3 localSize)
        {
            ColliderShape s = new ColliderShape { min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue) };
            s.max = -s.min;
            Vector3 half = localSize * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = localCenter + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 p = transform.TransformPoint(corner);
                s.min = Vector3.Min(s.min, p);
                s.max = Vector3.Max(s.max, p);
            }
            s.center = (s.min + s.max) * 0.5f;
            return s;
        }

        // Distance along a normalized ray to this shape grown by inflate; rays starting inside miss.
        internal bool RayHit(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
        {
            ColliderShape s = GetShape();
            distance = 0f;
            normal = Vector3.zero;
            if (s.sphere)
            {
                float r = s.radius + inflate;
                Vector3 oc = origin - s.center;
                float b = Vector3.Dot(oc, dir);
                float k = oc.sqrMagnitude - r * r;
                float disc = b * b - k;
                if (k <= 0f || b > 0f || disc < 0f)
                {
                    return false;
                }
                distance = -b - (float)Math.Sqrt(disc);
                normal = (origin + dir * distance - s.center).normalized;
                return true;
            }
            Vector3 grow = new Vector3(inflate, inflate, inflate);
            return RayBox(origin, dir, s.min - grow, s.max + grow, out distance, out normal);
        }

        private static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = 0;
            float sign = 0f;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] <= min[i] || o[i] >= max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float t = t1; t1 = t2; t2 = t; s = 1f;
                }
                if (t1 > tNear)
                {
                    tNear = t1; axis = i; sign = s;
                }
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar)
                {
                    return false;
                }
            }
            if (tNear < 0f)
            {
                return false;
            }
            distance = tNear;
            normal[axis] = sign;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override ColliderShape GetShape()
        {
            return BoxFromLocal(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override ColliderShape GetShape()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 extent = new Vector3(r, r, r);
            return new ColliderShape { center = c, radius = r, sphere = true, min = c - extent, max = c + extent };
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        /// <summary>
        /// The capsule is treated as a box: radius*2 across and the height (at least radius*2)
        /// along direction. Unlike Unity's capsule, its corners where the rounded ends would be
        /// also count as hits and contacts.
        /// </summary>
        internal override ColliderShape GetShape()
        {
            Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            size[direction] = Math.Max(height, radius * 2f);
            return BoxFromLocal(center, size);
        }
    }
}
