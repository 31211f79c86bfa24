/*
 * Drives a DualBlendedAudioSource from the mouse. Start plays group A, and each left click
 * switches groups, starting with B. Every frame, horizontal mouse position sets intensity and
 * vertical position sets volume, and then Update is called.
 */
using UnityEngine;
using Pelnevia.Framework.Audio;

public class AudioBlendTest : MonoBehaviour
{
    public AudioClipGroup m_clipGroupA;
    public AudioClipGroup m_clipGroupB;
    public float m_maxIntensity = 10.0f;

    DualBlendedAudioSource m_dualBlendedAudioSource;

    /// <summary>
    /// Starts false, so the first click plays B and the second plays A.
    /// </summary>
    bool m_playA;

	// Use this for initialization
	void Start ()
    {
        m_dualBlendedAudioSource = new DualBlendedAudioSource(this.transform);
        m_dualBlendedAudioSource.Play(m_clipGroupA);
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            m_dualBlendedAudioSource.Play(m_playA ? m_clipGroupA : m_clipGroupB);
            m_playA = !m_playA;
        }

        // Example: with the mouse at half the screen width and m_maxIntensity 10, the intensity is
        // 5.
        m_dualBlendedAudioSource.SetIntensity(m_maxIntensity * (Input.mousePosition.x / Screen.width));
        m_dualBlendedAudioSource.SetVolume(Input.mousePosition.y / Screen.height);
        m_dualBlendedAudioSource.Update();
    }
}
