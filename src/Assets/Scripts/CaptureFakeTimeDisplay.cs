/*
 * Shows a staged time or progress readout on a TextMeshPro text for capture scenes. The ReadyToRun
 * event calls Reset, which restarts the counter and records the player's distance to this object's
 * box collider; Update then runs the time or percentage branch each frame, chosen by m_mode. Any
 * collider entering the trigger sets m_finished. That freezes the time under a best-time heading,
 * or in percentage mode shows m_finishMessage. With m_renderOnlyBike set, the trigger also
 * switches the play camera to draw only the Bike layer after m_delayTime, and Reset undoes that.
 */
using Pelnevia.Downhill;
using Pelnevia.Framework;
using UnityEngine;
using TMPro;

public class CaptureFakeTimeDisplay : MonoBehaviour
{
    public TextMeshPro m_text;

    public enum DisplayMode { Time, Percentage };
    public DisplayMode m_mode;

    /// <summary>
    /// Value Reset copies into m_time; the time display counts upward from it.
    /// </summary>
    public float m_startTime = 30.0f;     // Time the timer starts from.
    public enum BestTime { personal, daily, alltime };
    [Header("Time Mode")]
    public BestTime m_bestTimeMode;   // which best time mode to display
    /// <summary>
    /// Running value shown in time mode; Reset sets it to m_startTime and it only grows while
    /// m_finished is false.
    /// </summary>
    float m_time;

    /// <summary>
    /// Percentage shown at the starting distance, with m_endPercent shown at zero distance; both
    /// are fractions, so 0.1 displays as "10.0%".
    /// </summary>
    public float m_startPercent = 0.1f;
    public float m_endPercent = 0.3f;
    [Header("Percent Mode")]
    public string m_finishMessage;

    [Header("Rendering options")]
    public bool m_renderOnlyBike = false;
    public float m_delayTime = 2.0f;     // Delay before switching rendering, to give a little room for final animation

    bool m_finished;
    /// <summary>
    /// Player distance captured by Reset; percentage mode measures progress as the share of it that
    /// has been closed.
    /// </summary>
    float m_startDistance;
    float m_percent;

    void Start()
    {
        // reset when race starts
        Pelnevia.Framework.EventSystem.EventManager.AddListener(Pelnevia.Framework.EventSystem.RuntimeEvent.ReadyToRun, Reset);

        var col = GetComponent<Collider>();
        // Forces trigger mode so OnTriggerEnter fires instead of a physical collision; this needs
        // a Collider on the same GameObject.
        col.isTrigger = true;
    }

    void OnDestroy()
    {
        Pelnevia.Framework.EventSystem.EventManager.RemoveListener(Pelnevia.Framework.EventSystem.RuntimeEvent.ReadyToRun, Reset);
    }

    void Reset()
    {
        if (m_renderOnlyBike)
        {
            // restore default rendering
            var cam = CameraManager.playCamera.camera;
            // -1 sets every bit of the mask, so all layers render again, together with the skybox
            // and fog restored below.
            cam.cullingMask = -1;
            cam.clearFlags = CameraClearFlags.Skybox;
            RenderSettings.fog = true;
        }

        m_time = m_startTime;
        // Sampled at race start so percentage mode measures progress from where the player stood
        // then.
        m_startDistance = GetDistance();
        m_finished = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // Any entering collider counts as the finish; no tag or layer is checked.
        m_finished = true;

        if (m_renderOnlyBike)
        {
            // The camera change is deferred by m_delayTime seconds through GameTime.CallDelayed,
            // so the final animation stays in full view first.
            GameTime.CallDelayed(() =>
            {
                var cam = CameraManager.playCamera.camera;
                cam.cullingMask = LayerMask.GetMask("Bike");
                cam.clearFlags = CameraClearFlags.SolidColor;
                cam.backgroundColor = new Color(0f, 0f, 0f, 1f);
                RenderSettings.fog = false;
            }, m_delayTime);
        }
    }

    void Update()
    {
        switch (m_mode)
        {
            case DisplayMode.Time:
                UpdateTimeMode();
                break;
            case DisplayMode.Percentage:
                UpdatePercentMode();
                break;
            default:
                break;
        }
    }

    void UpdateTimeMode()
    {
        if (!m_finished)
        {
            // Counts upward from m_startTime; 30 plus 1.5 s of frames shows "31.5".
            m_time += Time.deltaTime;
            m_text.text = TimeString();
        }
        else
        {
            // m_time is no longer advanced in this branch, so the finish time stays fixed under
            // the chosen heading.
            switch (m_bestTimeMode)
            {
                case BestTime.alltime:
                    m_text.text = NEW_BEST_ALLTIME_PREFIX + TimeString();
                    break;
                case BestTime.daily:
                    m_text.text = NEW_BEST_DAILY_PREFIX + TimeString();
                    break;
                case BestTime.personal:
                    m_text.text = NEW_BEST_PERSONAL_PREFIX + TimeString();
                    break;
                default:
                    break;
            }
        }
    }

    void UpdatePercentMode()
    {
        if (!m_finished)
        {
            var distance = GetDistance();

            // Progress is linear in the closed share of the starting distance: with 0.1 to 0.3 and
            // a start distance of 100, a distance of 50 gives 0.1 + 0.5 * 0.2 = 0.2, shown as
            // "20.0%". A start distance of zero falls back to m_startPercent and avoids the
            // division.
            m_percent = m_startDistance > 0f ? m_startPercent +
                (1.0f - distance / m_startDistance) * (m_endPercent - m_startPercent) : m_startPercent;

            m_text.text = PercentString();
        }
        else
        {
            m_text.text = m_finishMessage;
        }
    }

    float GetDistance()
    {
        // Returned unchanged when no active player exists, so Reset then records 10000.
        var distance = 10000f;
        var transforms = PlayerManager.activePlayerTransforms;
        if (transforms != null && transforms.Length > 0)
        {
            var position = transforms[0].position;
            var col = GetComponent<BoxCollider>();
            // Distance to the nearest point of the box bounds, which is 0 while the player is
            // inside the box.
            distance = Vector3.Distance(position, col.bounds.ClosestPoint(position));
        }
        return distance;
    }

    /// <summary>
    /// Rich-text color tag for TextMeshPro; the trailing newline puts the time on the line below.
    /// </summary>
    const string NEW_BEST_ALLTIME_PREFIX = "<#D4C606D2>new all-time best</color>\n";
    const string NEW_BEST_DAILY_PREFIX = "<#D4C606D2>new daily best</color>\n";
    const string NEW_BEST_PERSONAL_PREFIX = "<#D4C606D2>new personal best</color>\n";

    string TimeString()
    {
        string s;
        // format m_time
        s = m_time.ToString("0.0");
        return s;
    }

    string PercentString()
    {
        string s;
        // format m_percent
        s = m_percent.ToString("0.0%");
        return s;
    }
}
