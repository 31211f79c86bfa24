using UnityEngine;

namespace Pelnevia.Framework
{
    /// <summary>
    /// A vector on the ground plane (XZ): <see cref="x"/> is world x, <see cref="z"/> is world z. A <see cref="Vector3"/>
    /// becomes one by dropping its height, and becomes one again at height zero; a <see cref="Vector2"/> maps x to x and y to z.
    /// A mutable struct, like Unity's vectors.
    /// </summary>
    public struct Vector2D
    {
        public float x;
        public float z;

        public Vector2D(float x, float z)
        {
            this.x = x;
            this.z = z;
        }

        /// <summary>The ground-plane part of a 3D vector.</summary>
        public Vector2D(Vector3 vector)
        {
            x = vector.x;
            z = vector.z;
        }

        /// <summary>
        /// Forward is +z, as in Unity's Vector3.forward.
        /// </summary>
        public static Vector2D forward
        {
            get { return new Vector2D(0f, 1f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + z * z; }
        }

        public float magnitude
        {
            get { return Mathf.Sqrt(x * x + z * z); }
        }

        /// <summary>This vector with a length of one, or the zero vector if it is (almost) zero.</summary>
        public Vector2D normalized
        {
            get
            {
                Vector2D result = this;
                result.Normalize();
                return result;
            }
        }

        public void Normalize()
        {
            float length = magnitude;
            // Below 1e-5 the division would blow up rounding errors, so the vector becomes zero
            // instead. For example, (3, 4) becomes (0.6, 0.8).
            if (length > 1e-5f)
            {
                x /= length;
                z /= length;
            }
            else
            {
                x = 0f;
                z = 0f;
            }
        }

        /// <summary>
        /// Turns this vector towards the direction of <paramref name="target"/> by at most <paramref name="maxRadiansDelta"/>,
        /// keeping its length.
        /// </summary>
        public void RotateTowards(Vector2D target, float maxRadiansDelta)
        {
            // This is the signed angle from this vector to target, as cross over dot; positive
            // turns x towards z. For example, (1, 0) to (0, 1) gives pi/2.
            float angle = Mathf.Atan2(x * target.z - z * target.x, x * target.x + z * target.z);
            // A zero target gives an angle of 0, so nothing turns.
            float step = Mathf.Clamp(angle, -maxRadiansDelta, maxRadiansDelta);
            float cos = Mathf.Cos(step);
            float sin = Mathf.Sin(step);
            float newX = x * cos - z * sin;
            // newX is kept apart so that z is computed from the old x.
            z = x * sin + z * cos;
            x = newX;
        }

        public static float Dot(Vector2D a, Vector2D b)
        {
            return a.x * b.x + a.z * b.z;
        }

        public static float Distance(Vector2D a, Vector2D b)
        {
            return (a - b).magnitude;
        }

        #region operators

        public static Vector2D operator +(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.x + b.x, a.z + b.z);
        }

        public static Vector2D operator -(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.x - b.x, a.z - b.z);
        }

        public static Vector2D operator *(Vector2D a, float d)
        {
            return new Vector2D(a.x * d, a.z * d);
        }

        public static Vector2D operator *(float d, Vector2D a)
        {
            return new Vector2D(a.x * d, a.z * d);
        }

        public static implicit operator Vector2D(Vector3 vector)
        {
            return new Vector2D(vector.x, vector.z);
        }

        /// <summary>
        /// Converting back sets height to zero; the original y is lost.
        /// </summary>
        public static implicit operator Vector3(Vector2D vector)
        {
            return new Vector3(vector.x, 0f, vector.z);
        }

        public static implicit operator Vector2D(Vector2 vector)
        {
            // Vector2's y becomes z.
            return new Vector2D(vector.x, vector.y);
        }

        #endregion
    }
}
