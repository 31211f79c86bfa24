/*
 * Bundles the clip groups that one surface uses for rolling, sliding and impacts, as an asset that
 * Ground references. The properties return the serialized references, which may be unassigned.
 */
using Pelnevia.Framework.Audio;
using UnityEngine;

[CreateAssetMenu(fileName = "newGroudAudio", menuName = "Pelnevia Industries/Ground Audio Group", order = 161)]
public class GroundAudioGroup : ScriptableObject
{
    [SerializeField]
    private AudioClipGroup m_rollAudio;

    [SerializeField]
    private AudioClipGroup m_slideAudio;

    [SerializeField]
    private AudioClipGroup m_impactAudio;

    public AudioClipGroup rollAudio { get { return m_rollAudio; } }
    public AudioClipGroup slideAudio { get { return m_slideAudio; } }
    public AudioClipGroup impactAudio { get { return m_impactAudio; } }
}
