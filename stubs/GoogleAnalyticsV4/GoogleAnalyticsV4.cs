// Stand-in for the Google Analytics plug-in GoogleAnalyticsV4: the service cannot be reached here; this records what the game sends.
//
// Each hit the game logs is kept, in order, in GoogleAnalyticsV4.hits and written to the log, one line a hit (never sent).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    /// <summary>One hit as the service would have received it.</summary>
    public sealed class Hit
    {
        /// <summary>"event", "screenview", "start" or "end" (of a session).</summary>
        public string hitType;
        public string category;
        public string action;
        public string label;
        public long value;
        public string screenName;
        public Dictionary<int, string> customDimensions = new Dictionary<int, string>();
        public Dictionary<int, string> customMetrics = new Dictionary<int, string>();

        public override string ToString()
        {
            return hitType + " " + (hitType == "screenview" ? screenName : category + "/" + action + "/" + label + "/" + value);
        }
    }

    private static GoogleAnalyticsV4 s_instance;

    [NonSerialized] private List<Hit> m_hits = new List<Hit>();

    /// <summary>The tracker of the game (the first one created), or null if there is none.</summary>
    public static GoogleAnalyticsV4 instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<GoogleAnalyticsV4>();
            }
            return s_instance;
        }
    }

    /// <summary>Every hit logged so far, oldest first.</summary>
    public List<Hit> hits
    {
        get { return m_hits; }
    }

    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public void StartSession()
    {
        Record(new Hit { hitType = "start" });
    }

    public void LogScreen(string title)
    {
        LogScreen(new AppViewHitBuilder().SetScreenName(title));
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        Hit hit = new Hit { hitType = "screenview", screenName = builder.GetScreenName() };
        builder.CopyCustomTo(hit);
        Record(hit);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        LogEvent(new EventHitBuilder().SetEventCategory(eventCategory).SetEventAction(eventAction).SetEventLabel(eventLabel).SetEventValue(value));
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Hit hit = new Hit
        {
            hitType = "event",
            category = builder.GetEventCategory(),
            action = builder.GetEventAction(),
            label = builder.GetEventLabel(),
            value = builder.GetEventValue()
        };
        builder.CopyCustomTo(hit);
        Record(hit);
    }

    private void Record(Hit hit)
    {
        m_hits.Add(hit);
        Debug.Log(hit);
    }
}

/// <summary>What every hit can carry besides its own fields: custom dimensions and metrics by index.</summary>
public abstract class HitBuilder<T> where T : HitBuilder<T>
{
    private readonly Dictionary<int, string> m_customDimensions = new Dictionary<int, string>();
    private readonly Dictionary<int, string> m_customMetrics = new Dictionary<int, string>();

    internal void CopyCustomTo(GoogleAnalyticsV4.Hit hit)
    {
        foreach (KeyValuePair<int, string> pair in m_customDimensions)
        {
            hit.customDimensions[pair.Key] = pair.Value;
        }
        foreach (KeyValuePair<int, string> pair in m_customMetrics)
        {
            hit.customMetrics[pair.Key] = pair.Value;
        }
    }
}

public sealed class EventHitBuilder : HitBuilder<EventHitBuilder>
{
    private string m_eventCategory = "";
    private string m_eventAction = "";
    private string m_eventLabel = "";
    private long m_eventValue;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        m_eventCategory = eventCategory ?? "";
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        m_eventAction = eventAction ?? "";
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        m_eventLabel = eventLabel ?? "";
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        m_eventValue = eventValue;
        return this;
    }

    public string GetEventCategory()
    {
        return m_eventCategory;
    }

    public string GetEventAction()
    {
        return m_eventAction;
    }

    public string GetEventLabel()
    {
        return m_eventLabel;
    }

    public long GetEventValue()
    {
        return m_eventValue;
    }
}

public sealed class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
    private string m_screenName = "";

    public AppViewHitBuilder SetScreenName(string screenName)
    {
        m_screenName = screenName ?? "";
        return this;
    }

    public string GetScreenName()
    {
        return m_screenName;
    }
}
