/*
 * Draws an immediate-mode GUI panel with buttons that cap the rendering frame rate or set the
 * physics fixed timestep, plus labels showing both current values.
 */
using UnityEngine;

public class LimitFPS : MonoBehaviour {

    void OnGUI()
    {
        if (GUILayout.Button("30 fps"))
        {
            // vSync is switched off because targetFrameRate is ignored while vSyncCount is above
            // zero.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 30;
        }
        if (GUILayout.Button("60 fps"))
        {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 60;
        }
        if (GUILayout.Button("unlimited"))
        {
            QualitySettings.vSyncCount = 0;
            // A value of -1 removes the explicit cap and leaves the platform default.
            Application.targetFrameRate = -1;
        }

        GUILayout.Label("Current FPS Limit: " + Application.targetFrameRate);

        if (GUILayout.Button("20 fps fixedDeltaTime"))
        {
            Time.fixedDeltaTime = 1 / 20.0f;
        }
        if (GUILayout.Button("25 fps fixedDeltaTime"))
        {
            Time.fixedDeltaTime = 1 / 25.0f;
        }
        if (GUILayout.Button("30 fps fixedDeltaTime"))
        {
            Time.fixedDeltaTime = 1 / 30.0f;
        }
        if (GUILayout.Button("50 fps fixedDeltaTime"))
        {
            Time.fixedDeltaTime = 1 / 50.0f;
        }
        // Shows physics steps per second. For example, a fixedDeltaTime of 0.02 prints 50.
        GUILayout.Label("Current fixed timestep: " + 1 / Time.fixedDeltaTime);
    }
}
