/*
 * Polls every frame until an object named "PlayCamera(Clone)" with a Camera exists, then sets that
 * camera's field of view to m_fov once.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Cameras;
using System.Collections;
using UnityEngine;

public class FOVOverride : MonoBehaviour
{
    [SerializeField]
    float m_fov = 60f;

    IEnumerator Start()
    {
        Camera cam = null;

        while (cam == null)
        {
            GameObject go = GameObject.Find("PlayCamera(Clone)");
            if (go != null)
            {
                cam = go.GetComponent<Camera>();
            }

            yield return null;
        }

        cam.fieldOfView = m_fov;
    }
}
