/*
 * Appends timestamped lifecycle entries to eventLog.txt under Application.dataPath. Awake writes a
 * blank separator, logs the start and launches a coroutine that logs one entry at once and then
 * one every m_logTimeInterval seconds. Awake runs before OnEnable, so the "Start" entry comes
 * before "Enable".
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System;

public class EventLog : MonoBehaviour {
    private const string LOGPATH = "/eventLog.txt";
    [SerializeField]
    private float m_logTimeInterval = 1800.0f;

    private void Awake()
    {
        string path = Application.dataPath + LOGPATH;
        File.AppendAllText(path, "\n");


        LogEvent("Start", "Event log system started");

        StartCoroutine(LogTimeInterval());
    }

    private void OnApplicationQuit()
    {
        LogEvent("Quit", "OnApplicationQuit called");
    }

    private void OnEnable()
    {
        LogEvent("Enable", "Event log system enabled (OnEnable)");
    }

    private void OnDisable()
    {
        LogEvent("Disable", "Event log system disabled (OnDisable)");
    }

    private IEnumerator LogTimeInterval()
    {
        while (true)
        {
            LogEvent("Interval Event", "Realtime since startup: " + Time.realtimeSinceStartup.ToString("0.0s"));

            // With the default of 1800, an interval entry is written every 30 minutes of scaled
            // game time.
            yield return new WaitForSeconds(m_logTimeInterval);
        }
    }

    private void LogEvent(string name, string info)
    {
        DateTime systemTime = DateTime.Now;
        float upTime = Time.time;

        // Each message starts with a newline, so every entry lands on its own line. "Up" is scaled
        // Time.time, while the interval text uses unscaled realtimeSinceStartup, so the two can
        // differ when timeScale is not 1.
        string message = "\n[" + systemTime.ToShortDateString() + " " + systemTime.ToShortTimeString() + "] Up: " + upTime.ToString("0.0s") + ": " + name + ": " + info;

        string path = Application.dataPath + LOGPATH;
        File.AppendAllText(path, message);
    }
}
