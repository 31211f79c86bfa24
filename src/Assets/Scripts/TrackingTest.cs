/*
 * Sends Google Analytics events through the assigned GoogleAnalyticsV4 component: one when the
 * game starts and one for each collision this object takes.
 */
using UnityEngine;

public class TrackingTest : MonoBehaviour {

    public GoogleAnalyticsV4 googleAnalytics;

    void Start()
    {
        googleAnalytics.LogEvent("Run", "start", "Game started", 0);
    }

    void OnCollisionEnter(Collision collision)
    {
        var builder = new EventHitBuilder();
        builder.SetEventCategory("Run");
        builder.SetEventAction("collision");
        builder.SetEventLabel("Bounce Baby!");
        // Floors elapsed seconds, so a collision 12.7 s in logs the value 12.
        builder.SetEventValue(Mathf.FloorToInt(Time.time));
        googleAnalytics.LogEvent(builder);
    }
}
