/*
 * A keyboard harness for audio mixing: A plays the serialized clip group once through
 * SoundFXPlayer, and L hands the next clip in m_loopSources to the LoopAudioSource on this
 * GameObject, going back to the first clip after the last.
 */
using Pelnevia.Framework.Audio;
using Pelnevia.Framework;
using UnityEngine;

/// <summary>
/// Triggers loopAudio for audiomixing purposes.
/// </summary>
public class TriggerAudio : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] m_loopSources;
    /// <summary>
    /// Index of the next clip to loop. It wraps back to 0 after the last clip, so it stays inside
    /// the array.
    /// </summary>
    private int m_loopIndex = 0;
    [SerializeField]
    private AudioClipGroup m_triggeredGroup;
    private LoopAudioSource m_loopedSource;

    private void Start()
    {
        // Cached once at Start, so the L key needs a LoopAudioSource on this same GameObject.
        m_loopedSource = GetComponent<LoopAudioSource>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            Console.LogDebug("Play random audio..");
            SoundFXPlayer.PlayOnce(m_triggeredGroup, 1f);
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            Console.LogDebug("Play loop audio " + m_loopIndex + ": " + m_loopSources[m_loopIndex].name);
            m_loopedSource.PlayLoop(m_loopSources[m_loopIndex]);
            m_loopIndex++;
            if(m_loopIndex >= m_loopSources.Length)
            {
                m_loopIndex = 0;
            }
        }
    }
}
