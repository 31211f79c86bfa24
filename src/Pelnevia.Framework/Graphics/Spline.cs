using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Framework.Graphics
{
    /// <summary>
    /// A line through points placed in the scene: the points are the child transforms of this object, in sibling order,
    /// so they move with it and are placed like any other object.
    /// </summary>
    public class Spline : MonoBehaviour
    {
        /// <summary>The points of the spline in order; each one's position is its world position.</summary>
        public List<Transform> GetPoints()
        {
            List<Transform> points = new List<Transform>(transform.childCount);
            for (int i = 0; i < transform.childCount; i++)
            {
                points.Add(transform.GetChild(i));
            }
            return points;
        }
    }
}
