/*
 * Holds a serialized reference to a button object and has no behaviour.
 */
using UnityEngine;

namespace Pelnevia.Downhill.UI
{
    public class LevelSelection : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_levelSelectionButton;
    }
}
