/*
 * Holds the settings for one kind of ground surface as a ScriptableObject asset made from the
 * editor's asset menu: a tint color, grip and drag, particle tuning values and a reference to the
 * surface's audio clip groups. Each value is exposed through a read-only property.
 */
using Pelnevia.Framework.Audio;
using UnityEngine;

[CreateAssetMenu(fileName = "newGround", menuName = "Pelnevia Industries/Ground", order = 160)]
public class Ground : ScriptableObject
{
    /// <summary>
    /// The slider limits this to 0..1 in the inspector only, as it does for the other ranged
    /// fields. The getters return the stored values without clamping them.
    /// </summary>
    [Range(0, 1)]
    [SerializeField]
    private float m_dustParticleCount;

    [SerializeField]
    private GroundAudioGroup m_groundAudioGroup;

    [SerializeField]
    private Color m_color = Color.grey;

    [Range(0, 1)]
    [SerializeField]
    private float m_grip = 0.8f;

    [Range(0, 1)]
    [SerializeField]
    private float m_drag = 0.2f;

    [Range(0, 1)]
    [SerializeField]
    private float m_particleCount = 0.5f;

    [Range(0, 1)]
    [SerializeField]
    private float m_particleWeight = 0.5f;

    [Range(0, 1)]
    [SerializeField]
    private float m_particleSize = 0.5f;

    /// <summary>
    /// New assets start with the field defaults: grey, grip 0.8, drag 0.2, particle values 0.5 and
    /// dust 0.
    /// </summary>
    public Color        Color               { get { return m_color; } }
    public float        Grip                { get { return m_grip; } }
    public float        Drag                { get { return m_drag; } }
    public float        ParticleCount       { get { return m_particleCount; } }
    public float        DustParticleCount   { get { return m_dustParticleCount; } }
    public float        ParticleWeight      { get { return m_particleWeight; } }
    public float        ParticleSize        { get { return m_particleSize; } }
    public GroundAudioGroup GroundAudio      { get { return m_groundAudioGroup; } }

    private void OnEnable()
    {
        
    }
}
