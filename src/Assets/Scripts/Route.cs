/*
 * Holds one route as an editor-created asset: a display name, an ordered list of section scene
 * names, a list of track names and an enabled flag. The section count and the scene lookup both
 * use the scene list. The track names come from SetTrackNames and are read back through
 * GetSectionNames.
 */
using Pelnevia.Framework.Helper;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "newRoute", menuName = "Pelnevia Industries/Route", order = 62)]
public class Route : ScriptableObject
{
    /// <summary>
    /// The name of the route, mainly used for ui purpose.
    /// </summary>
    [SerializeField]
    string m_routeName;

    [SerializeField]
    List<string> m_trackNames;

    [SerializeField]
    List<string> m_sceneNames;

    [SerializeField]
    bool m_enabled;

    public bool enabled{ get { return m_enabled; } set { m_enabled = value; } }

    public int sectionCount
    {
        get { return m_sceneNames.Count; }
    }

    public string RouteName
    {
        get { return m_routeName; }
    }

    /// <summary>
    /// Gets the scene name of the given section.
    /// </summary>
    public string GetSectionSceneName(int index)
    {
        // Both bounds are checked here, so a bad index fails with a message that says which side
        // was exceeded.
        if (index < 0)
        {
            throw new IndexOutOfRangeException("Invalid section index (< 0), cannot get section name");
        }
        if (index >= m_sceneNames.Count)
        {
            throw new IndexOutOfRangeException("Invalid section index (> count), cannot get section name.");
        }
        return m_sceneNames[index];
    }

    public void SetTrackNames(List<string> trackNames)
    {
        // This stores the caller's list itself, so later changes the caller makes to that list
        // show up here.
        m_trackNames = trackNames;
    }

    public string[] GetSectionNames(bool includeFinishSection)
    {
        // If the finish section is left out, the last track name is dropped. For example, 4 stored
        // names give a 3-element array holding the first three.
        string[] _tracknames = new string[m_trackNames.Count - (includeFinishSection ? 0 : 1)];
        m_trackNames.CopyTo(0, _tracknames, 0, _tracknames.Length);
        return _tracknames;
    }
}
