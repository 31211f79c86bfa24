/*
 * Sets this object's local z to the parent DynamicCamera's current distance minus
 * m_distanceToCharacter each frame. For example, a distance of 12 with an offset of 5 gives a
 * local z of 7.
 */
using UnityEngine;
using Pelnevia.Downhill.Cameras;

namespace Pelnevia.Downhill.Audio
{
    public class DynamicAudioListenerDistance : MonoBehaviour
    {
        [SerializeField]
        float m_distanceToCharacter = 5;

        DynamicCamera m_dynamicCamera;
        Transform m_transform;

        void Start()
        {
            m_transform = transform;
            m_dynamicCamera = GetComponentInParent<DynamicCamera>();
        }

        void Update()
        {
            m_transform.localPosition = new Vector3(0, 0, m_dynamicCamera.CurrentDistance - m_distanceToCharacter);
        }
    }
}
