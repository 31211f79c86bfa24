// Stand-in for the shape queries of Unity's physics engine (the real engine cannot be had here): oriented boxes and spheres.
using System;

namespace UnityEngine
{
    /// <summary>Two shapes touching: depth &gt; 0 overlaps, depth &lt;= 0 is a gap; normal points from b to a.</summary>
    internal struct ShapeContact
    {
        public float depth;
        public Vector3 normal;
        public Vector3 point;
    }

    /// <summary>A collider's shape in world space: an oriented box (center, unit axes, half sizes) or a sphere.</summary>
    internal struct ColliderShape
    {
        public bool isSphere;
        public Vector3 center;
        public Vector3 axisX;
        public Vector3 axisY;
        public Vector3 axisZ;
        public Vector3 extents;
        public float radius;

        #region construction

        public static ColliderShape Box(Vector3 center, Quaternion rotation, Vector3 extents)
        {
            ColliderShape s = new ColliderShape();
            s.center = center;
            s.axisX = (rotation * Vector3.right).normalized;
            s.axisY = (rotation * Vector3.up).normalized;
            s.axisZ = (rotation * Vector3.forward).normalized;
            s.extents = extents;
            return s;
        }

        public static ColliderShape Sphere(Vector3 center, float radius)
        {
            ColliderShape s = new ColliderShape();
            s.isSphere = true;
            s.center = center;
            s.axisX = Vector3.right;
            s.axisY = Vector3.up;
            s.axisZ = Vector3.forward;
            s.radius = radius;
            s.extents = new Vector3(radius, radius, radius);
            return s;
        }

        public Vector3 Axis(int i)
        {
            return i == 0 ? axisX : i == 1 ? axisY : axisZ;
        }

        /// <summary>The world axis-aligned box around the shape.</summary>
        public Bounds bounds
        {
            get
            {
                if (isSphere)
                {
                    return new Bounds(center, Vector3.one * (radius * 2f));
                }
                Vector3 half = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 a = Axis(i) * extents[i];
                    half += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
                }
                return new Bounds(center, half * 2f);
            }
        }

        #endregion

        #region points

        private Vector3 ToLocal(Vector3 p)
        {
            Vector3 d = p - center;
            return new Vector3(Vector3.Dot(d, axisX), Vector3.Dot(d, axisY), Vector3.Dot(d, axisZ));
        }

        private Vector3 ToWorld(Vector3 local)
        {
            return center + axisX * local.x + axisY * local.y + axisZ * local.z;
        }

        /// <summary>The point of the shape (surface or inside) nearest to p.</summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (isSphere)
            {
                Vector3 d = p - center;
                return d.magnitude <= radius ? p : center + d.normalized * radius;
            }
            Vector3 l = ToLocal(p);
            return ToWorld(new Vector3(
                Mathf.Clamp(l.x, -extents.x, extents.x),
                Mathf.Clamp(l.y, -extents.y, extents.y),
                Mathf.Clamp(l.z, -extents.z, extents.z)));
        }

        #endregion

        #region raycast

        /// <summary>
        /// Where a ray (unit direction) first enters the shape within maxDistance, with the normal of the
        /// surface hit. A ray that starts inside the shape does not hit it.
        /// </summary>
        public bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (isSphere)
            {
                Vector3 m = origin - center;
                float b = Vector3.Dot(m, direction);
                float c = Vector3.Dot(m, m) - radius * radius;
                if (c <= 0f || b > 0f)
                {
                    return false;
                }
                float disc = b * b - c;
                if (disc < 0f)
                {
                    return false;
                }
                float t = -b - (float)Math.Sqrt(disc);
                if (t > maxDistance)
                {
                    return false;
                }
                distance = t;
                normal = (origin + direction * t - center).normalized;
                return true;
            }

            Vector3 o = ToLocal(origin);
            Vector3 d = new Vector3(Vector3.Dot(direction, axisX), Vector3.Dot(direction, axisY), Vector3.Dot(direction, axisZ));
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int enterAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float e = extents[axis];
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    if (o[axis] < -e || o[axis] > e)
                    {
                        return false;
                    }
                    continue;
                }
                float inv = 1f / d[axis];
                float t1 = (-e - o[axis]) * inv;
                float t2 = (e - o[axis]) * inv;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    enterAxis = axis;
                }
                tExit = Math.Min(tExit, t2);
                if (tEnter > tExit)
                {
                    return false;
                }
            }
            if (enterAxis < 0 || tEnter < 0f || tEnter > maxDistance)
            {
                return false;
            }
            distance = tEnter;
            normal = Axis(enterAxis) * (d[enterAxis] > 0f ? -1f : 1f);
            return true;
        }

        #endregion

        #region overlap

        /// <summary>
        /// How deep a and b overlap (a negative depth is the gap between them), the direction to push a
        /// out of b, and a point where they touch. Returns false when they are more than margin apart.
        /// </summary>
        public static bool Touch(ColliderShape a, ColliderShape b, float margin, out ShapeContact contact)
        {
            if (a.isSphere && b.isSphere)
            {
                return SphereSphere(a, b, margin, out contact);
            }
            if (a.isSphere)
            {
                return SphereBox(a, b, margin, out contact);
            }
            if (b.isSphere)
            {
                bool touching = SphereBox(b, a, margin, out contact);
                contact.normal = -contact.normal;
                return touching;
            }
            return BoxBox(a, b, margin, out contact);
        }

        private static bool SphereSphere(ColliderShape a, ColliderShape b, float margin, out ShapeContact contact)
        {
            contact = new ShapeContact();
            Vector3 d = a.center - b.center;
            float dist = d.magnitude;
            contact.depth = a.radius + b.radius - dist;
            contact.normal = dist > 1e-6f ? d / dist : Vector3.up;
            contact.point = b.center + contact.normal * b.radius;
            return contact.depth >= -margin;
        }

        /// <summary>Sphere s against box b; the normal points from the box to the sphere.</summary>
        private static bool SphereBox(ColliderShape s, ColliderShape b, float margin, out ShapeContact contact)
        {
            contact = new ShapeContact();
            Vector3 p = b.ToLocal(s.center);
            Vector3 q = new Vector3(
                Mathf.Clamp(p.x, -b.extents.x, b.extents.x),
                Mathf.Clamp(p.y, -b.extents.y, b.extents.y),
                Mathf.Clamp(p.z, -b.extents.z, b.extents.z));
            Vector3 outside = p - q;
            float dist = outside.magnitude;
            if (dist > 1e-6f)
            {
                contact.depth = s.radius - dist;
                contact.point = b.ToWorld(q);
                contact.normal = (s.center - contact.point) / dist;
                return contact.depth >= -margin;
            }
            // The center is inside the box: leave through the nearest face.
            int face = 0;
            float faceGap = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float gap = b.extents[axis] - Math.Abs(p[axis]);
                if (gap < faceGap)
                {
                    faceGap = gap;
                    face = axis;
                }
            }
            float sign = p[face] >= 0f ? 1f : -1f;
            contact.depth = s.radius + faceGap;
            contact.normal = b.Axis(face) * sign;
            Vector3 onFace = p;
            onFace[face] = b.extents[face] * sign;
            contact.point = b.ToWorld(onFace);
            return true;
        }

        /// <summary>Separating-axis test of two oriented boxes; the axis of least overlap gives the normal.</summary>
        private static bool BoxBox(ColliderShape a, ColliderShape b, float margin, out ShapeContact contact)
        {
            contact = new ShapeContact();
            Vector3 d = a.center - b.center;
            float best = float.PositiveInfinity;
            Vector3 bestAxis = Vector3.up;
            for (int i = 0; i < 15; i++)
            {
                Vector3 axis;
                bool faceAxis = i < 6;
                if (i < 3)
                {
                    axis = a.Axis(i);
                }
                else if (i < 6)
                {
                    axis = b.Axis(i - 3);
                }
                else
                {
                    axis = Vector3.Cross(a.Axis((i - 6) / 3), b.Axis((i - 6) % 3));
                    if (axis.sqrMagnitude < 1e-6f)
                    {
                        continue;
                    }
                    axis = axis.normalized;
                }
                float ra = Project(a, axis);
                float rb = Project(b, axis);
                float s = Vector3.Dot(d, axis);
                float overlap = ra + rb - Math.Abs(s);
                if (overlap < -margin)
                {
                    return false;
                }
                // Prefer face axes: an edge axis wins only when clearly shallower.
                if (overlap < best - (faceAxis ? 0f : 1e-4f))
                {
                    best = overlap;
                    bestAxis = s >= 0f ? axis : -axis;
                }
            }
            contact.depth = best;
            contact.normal = bestAxis;
            Bounds ab = a.bounds;
            Bounds bb = b.bounds;
            Vector3 lo = Vector3.Max(ab.min, bb.min);
            Vector3 hi = Vector3.Min(ab.max, bb.max);
            // The contact point is the middle of where the two shapes' world axis-aligned boxes
            // overlap, which is one approximate point; Unity's physics engine reports contact
            // points on the touching surfaces, often more than one for two boxes.
            contact.point = (lo + hi) * 0.5f;
            return true;
        }

        private static float Project(ColliderShape box, Vector3 axis)
        {
            return box.extents.x * Math.Abs(Vector3.Dot(box.axisX, axis))
                + box.extents.y * Math.Abs(Vector3.Dot(box.axisY, axis))
                + box.extents.z * Math.Abs(Vector3.Dot(box.axisZ, axis));
        }

        #endregion
    }
}
