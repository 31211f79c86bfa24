/*
 * Takes over the play camera for turntable captures. After a two-second wait it polls each frame
 * for the PlayCamera clone and disables its PlayCamera and DynamicCamera components. It then
 * parents the camera to this object at zero local pose, so the camera follows this transform.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Cameras;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.CaptureHelper
{
    public class TurntableSetup : MonoBehaviour
    {
        IEnumerator Start()
        {
            yield return new WaitForSeconds(2f);

            GameObject camGO;
            while ((camGO = GameObject.Find("PlayCamera(Clone)")) == null)
            {
                yield return null;
            }
            camGO.GetComponent<PlayCamera>().enabled = false;
            camGO.GetComponent<DynamicCamera>().enabled = false;
            camGO.transform.SetParent(transform);
            camGO.transform.localPosition = Vector3.zero;
            camGO.transform.localRotation = Quaternion.identity;
        }
    }
}
