using UnityEngine;

namespace Pelnevia.Downhill.UI.Screens.Helper
{
    /// <summary>
    /// Marks a point of a route's preview where a section starts. <see cref="RouteScreen"/> puts a button
    /// over each point of the current preview, ordered by <see cref="sectionIndex"/>.
    /// </summary>
    public class PreviewSectionPoint : MonoBehaviour
    {
        [SerializeField]
        private int m_routeIndex = 0;

        /// <summary>
        /// Index of the route's section this point selects.
        /// </summary>
        public int sectionIndex
        {
            // The serialized m_routeIndex is what this returns as the section index, so set that
            // field on each point.
            get { return m_routeIndex; }
        }
    }
}
