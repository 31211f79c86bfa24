/*
 * Pushes the camera back from a polyline boundary built from a spline in the horizontal x/z plane.
 * OnEnable copies the spline points and listens for ReadyToRun, which registers this limit with
 * the play camera; OnDisable unregisters it. GetForce finds the nearest vertex and measures signed
 * distances to the segments on either side of it. When the position lies outside, it returns a
 * push toward the line whose length eases up toward the overshoot and drops at once when the
 * overshoot shrinks. Inside is the side that the segment perpendicular (-dz, dx) points to.
 */
using Pelnevia.Downhill.Cameras;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Graphics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
namespace Pelnevia.Downhill.Cameras
{
    public class SoftLimit : MonoBehaviour
    {
        /// <summary>
        /// Last position passed to GetForce, kept public for inspection.
        /// </summary>
        public Vector2D testPos;

        List<Vector2D> m_points;

        [SerializeField]
        Spline m_spline;

        /// <summary>
        /// Current push length, carried across calls so growth is damped; set to 0 once the
        /// position is back inside.
        /// </summary>
        float m_force;
        [SerializeField]
        float m_softness = 2.0f;

        void OnEnable()
        {
            EventManager.AddListener(RuntimeEvent.ReadyToRun, OnReadyToRun);
            // Points are copied only here, so later spline edits take effect on the next enable.
            SplineToPoints();
        }

        void OnDisable()
        {
            EventManager.RemoveListener(RuntimeEvent.ReadyToRun, OnReadyToRun);
            // remove limit from camera code
            CameraManager.playCamera.RemoveSoftLimit(this);
        }

        void OnReadyToRun()
        {
            // add limit to camera code
            CameraManager.playCamera.AddSoftLimit(this);
        }

        void SplineToPoints()
        {
            m_points = new List<Vector2D>();
            var splinePoints = m_spline.GetPoints();
            for (int i = 0; i < splinePoints.Count; i++)
                m_points.Add(splinePoints[i].position);
        }

        public Vector3 GetForce(Vector3 position)
        {
            testPos = position;
            float distance;
            Vector2D direction;
            GetLimitForce(position, out distance, out direction);

            if (distance > 0.0f)
            {
                // A growing overshoot is eased by Damp at rate m_softness; a shrinking one is
                // taken at once.
                if (distance > m_force)
                {
                    m_force = Pelnevia.Framework.Helper.Math.Damp(m_force, distance, m_softness, GameTime.deltaTime);
                }
                else
                {
                    m_force = distance;
                }
                // direction runs from the position to the nearest line point, so its length equals
                // distance; scaling by m_force / distance gives length m_force, and distance 4
                // with m_force 1 yields a unit push toward the line.
                return direction * (m_force / distance);
            }

            m_force = 0.0f;
            return Pelnevia.Framework.Constants.Vector3Constant.zero;
        }

        void GetLimitForce(Vector2D position, out float distance, out Vector2D direction)
        {
            distance = 0.0f;
            direction = Vector2D.forward;

            int closestPointIndex;

            // The segment after the closest vertex gives min and the one before gives max; a
            // missing segment keeps 100000, so at either end of the line the existing segment is
            // chosen.
            if (FindClosestPoint(position, out closestPointIndex))
            {
                float min = 100000.0f;
                float max = 100000.0f;

                var minDirection = direction;
                var maxDirection = direction;

                if (closestPointIndex < m_points.Count - 1)
                    DistanceToSegmentLine(position, closestPointIndex, closestPointIndex + 1, out min, out minDirection);

                if (closestPointIndex > 0)
                    DistanceToSegmentLine(position, closestPointIndex - 1, closestPointIndex, out max, out maxDirection);

                // what to use
                bool useMin = true;
                // Both outside: the value nearer zero, the smaller overshoot, is used, so -2 is
                // picked over -5. Opposite signs: the smaller magnitude. Otherwise: the smaller
                // value.
                if (min < 0.0f && max < 0.0f)
                    useMin = min > max;
                else if (min * max < 0.0f)
                    useMin = Mathf.Abs(min) < Mathf.Abs(max);
                else
                    useMin = min < max;

                direction = useMin ? minDirection : maxDirection;
                // Signed distances are negative outside, so negating gives a positive overshoot,
                // and inside gives 0. With zero or one point both sides stay at 100000 and the
                // result is 0.
                distance = Mathf.Max(0.0f, -((useMin) ? min : max));
            }
        }

        // FIND CLOSEST POINT TO POSITION ON LIMIT
        bool FindClosestPoint(Vector2D pos, out int p0)
        {
            // Ties keep the earlier point; success is reported in every case, with index 0 for an
            // empty list.
            float closestDistance = 100000.0f;
            p0 = 0;

            // find closest point
            float dist;
            for (int i = 0; i < m_points.Count; ++i)
            {
                dist = Vector2D.Distance(m_points[i], pos);
                if (dist < closestDistance)
                {
                    p0 = i;
                    closestDistance = dist;
                }
            }

            return true;
        }

        // HELPER
        void DistanceToSegmentLine(Vector2D pnt, int p0, int p1, out float distance, out Vector2D direction)
        {
            Vector2D nnpol = NearestPointOnFiniteLine(pnt, p0, p1);
            Vector2D norm = m_points[p1] - m_points[p0];
            Vector2D p2p = pnt - m_points[p0];
            // Turns the segment vector a quarter turn to (-dz, dx), the perpendicular whose side
            // counts as inside.
            float tmp = norm.z;
            norm.z = norm.x;
            norm.x = -tmp;
            // Mathf.Sign returns 1 for 0, so a point exactly on the line reads as inside; its
            // distance is 0 anyway.
            float cross = Mathf.Sign(Vector2D.Dot(norm, p2p));
            // Points from the query position toward the nearest point on the clamped segment.
            direction = nnpol - pnt;
            distance = cross * direction.magnitude;
        }

        Vector2D NearestPointOnLine(Vector2D pnt, int p0, int p1)
        {
            // Projects onto the infinite line through the two points, with no clamping.
            Vector2D norm = m_points[p1] - m_points[p0];
            norm.Normalize();

            Vector2D p2p = pnt - m_points[p0];

            float dist = Vector2D.Dot(p2p, norm);

            return m_points[p0] + (norm * dist);
        }

        Vector2D NearestPointOnFiniteLine(Vector2D pnt, int start, int end)
        {
            Vector2D norm = m_points[end] - m_points[start];
            float length = norm.magnitude;
            norm.Normalize();
            Vector2D p2p = pnt - m_points[start];
            float dist = Vector2D.Dot(p2p, norm);
            // Clamping to the segment length keeps the result between the two endpoints.
            dist = Mathf.Clamp(dist, 0, length);
            return m_points[start] + (norm * dist);
        }

        // DEBUG
        void OnDrawGizmosSelected()
        {
            if (m_points == null || m_points.Count < 2)
                return;

            Gizmos.color = new Color(1.0f, 0.25f, 0.0f, 0.5f);

            // Slab width, used for drawing only.
            float width = 10.0f;

            for (int i = 0; i < m_points.Count - 1; i++)
            {
                Vector2D diff = m_points[i] - m_points[i + 1];

                // diff runs from the later point back to the earlier, so this normal is the
                // opposite of the one in DistanceToSegmentLine and the slab is drawn on the side
                // that gets pushed.
                Vector2D normal = new Vector2D(-diff.z, diff.x).normalized;

                Gizmos.matrix = Matrix4x4.TRS((m_points[i] + m_points[i + 1]) * 0.5f + normal * width * 0.5f, Quaternion.LookRotation(diff), new Vector3(width, 0.1f, diff.magnitude));
                Gizmos.DrawCube(Vector3.zero, Vector3.one);
                // Reset so the spheres below are drawn in world space.
                Gizmos.matrix = Matrix4x4.identity;
            }

            Gizmos.color = new Color(1.0f, 0.25f, 0.0f, 1.0f);
            for (int i = 0; i < m_points.Count; i++)
            {
                Gizmos.DrawSphere(m_points[i], 0.1f);
            }
        }
    }
}
