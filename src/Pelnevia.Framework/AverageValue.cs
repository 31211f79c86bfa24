using UnityEngine;

namespace Pelnevia.Framework
{
    /// <summary>
    /// A moving average over the last <see cref="Size"/> values pushed (a ring buffer). Until that many values have been
    /// pushed, the values it was initialized or cleared with fill the rest.
    /// </summary>
    public abstract class AverageValue<T>
    {
        /// <summary>
        /// This is null until Initialize, so every other member needs Initialize first.
        /// </summary>
        private T[] m_values;
        private int m_next;
        private T m_sum;

        public int Size
        {
            get { return m_values.Length; }
        }

        /// <summary>The sum of the values in the buffer.</summary>
        public T Sum
        {
            get { return m_sum; }
        }

        /// <summary>
        /// This divides by Size, not by the count pushed. For example, size 4 cleared with 0 and
        /// then 8 pushed gives an average of 2.
        /// </summary>
        public T Average
        {
            get { return Divide(m_sum, m_values.Length); }
        }

        /// <summary>
        /// Size must be at least 1, or Push throws.
        /// </summary>
        public void Initialize(int size, T initialValue = default(T))
        {
            m_values = new T[size];
            Clear(initialValue);
        }

        /// <summary>Fills the whole buffer with <paramref name="value"/>.</summary>
        public void Clear(T value)
        {
            m_sum = default(T);
            for (int i = 0; i < m_values.Length; i++)
            {
                m_values[i] = value;
                m_sum = Add(m_sum, value);
            }
            m_next = 0;
        }

        /// <summary>Adds a value, dropping the oldest one.</summary>
        public void Push(T value)
        {
            // The running sum subtracts the value being overwritten and adds the new one, so a
            // push costs the same at any size.
            m_sum = Add(Subtract(m_sum, m_values[m_next]), value);
            m_values[m_next] = value;
            // The index wraps around, so the oldest value is always the next one overwritten.
            m_next = (m_next + 1) % m_values.Length;
        }

        protected abstract T Add(T a, T b);

        protected abstract T Subtract(T a, T b);

        protected abstract T Divide(T value, int divisor);
    }

    public class AverageFloat : AverageValue<float>
    {
        protected override float Add(float a, float b)
        {
            return a + b;
        }

        protected override float Subtract(float a, float b)
        {
            return a - b;
        }

        protected override float Divide(float value, int divisor)
        {
            return value / divisor;
        }
    }

    public class AverageVector3 : AverageValue<Vector3>
    {
        protected override Vector3 Add(Vector3 a, Vector3 b)
        {
            return a + b;
        }

        protected override Vector3 Subtract(Vector3 a, Vector3 b)
        {
            return a - b;
        }

        protected override Vector3 Divide(Vector3 value, int divisor)
        {
            return value / divisor;
        }
    }
}
