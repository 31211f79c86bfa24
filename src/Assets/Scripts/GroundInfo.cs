using Pelnevia.Downhill.Cameras;
using Pelnevia.Downhill.Spectators.Clothing;
using Pelnevia.Framework.Constants;
using UnityEngine;

/// <summary>
/// Caches the splat-blended properties of the ground under one terrain UV point and recomputes them
/// at most once per frame unless the point moves. Until SetNewTrack is called, every getter returns
/// default values.
/// </summary>
public class GroundInfo
{
    #region ground information
    /// <summary>
    ///     Grip is how "sticky" the ground is. I.e. how well it will keep the skier moving along the desired path and is
    ///     not slipping.
    /// </summary>
    public float Grip
    {
        get
        {
            UpdateIfNeeded();
            return m_grip;
        }
    }

    /// <summary>
    ///     This determines flow friction, making the skier moving fast on i.e. snow or moving slower on stronger drag, like mud.
    /// </summary>
    public float Drag
    {
        get
        {
            UpdateIfNeeded();
            return m_drag;
        }
    }

    /// <summary>
    ///     The color of the particles that spot on the ground should emit.
    /// </summary>
    public Color GroundColor
    {
        get
        {
            UpdateIfNeeded();
            return m_groundColor;
        }
    }

    /// <summary>
    ///     The maximum number of particles, when the skier is crashed in full force.
    /// </summary>
    public float ParticleCount
    {
        get
        {
            UpdateIfNeeded();
            return m_particleCount;
        }
    }

    /// <summary>
    ///     The maximum number of dust particles, when the skier is moving in full speed.
    /// </summary>
    public float DustParticleCount
    {
        get
        {
            UpdateIfNeeded();
            return m_dustParticleCount;
        }
    }

    /// <summary>
    ///     All the particles that reach the ground in this spot of the terrain should have the given weight.
    /// </summary>
    public float ParticleWeight
    {
        get
        {
            UpdateIfNeeded();
            return m_particleWeight;
        }
    }

    /// <summary>
    ///     All the particles that reach the ground in this spot of the terrain should have the given size.
    /// </summary>
    public float ParticleSize
    {
        get
        {
            UpdateIfNeeded();
            return m_particleSize;
        }
    }

    /// <summary>
    ///     This is the dominant ground type in the current terrain position. All other values are a blend between all
    ///     grounds.
    /// </summary>
    public GroundAudioGroup GroundAudioGroup
    {
        get
        {
            UpdateIfNeeded();
            return m_groundAudioGroup;
        }
    }
    #endregion

    private static readonly int c_propertyID_SplatTex0 = Shader.PropertyToID("_SplatTex0");
    private static readonly int c_propertyID_SplatTex1 = Shader.PropertyToID("_SplatTex1");
    private static readonly int c_propertyID_NoiseTex = Shader.PropertyToID("_NoiseTex");

    private Texture2D m_splat0;
    private Texture2D m_splat1;
    private Ground[] m_grounds;

    private float[] m_groundWeights = new float[8];
    private Vector2 m_samplePosition;
    private int m_lastFrame;

    private int m_primaryGround;
    private Color m_groundColor;
    private float m_grip;
    private float m_drag;
    private float m_particleCount;
    private float m_dustParticleCount;
    private float m_particleWeight;
    private float m_particleSize;
    private GroundAudioGroup m_groundAudioGroup;
    private bool[] m_groundAvailable;
    private bool m_splat0Available;
    private bool m_splat1Available;

    private bool m_forceRefresh = true;
    private bool m_initialized;

    public GroundInfo()
    {
        m_initialized = false;
    }

    /// <summary>
    ///     The terrain UV position that should be sampled.
    /// </summary>
    public void SetSamplePosition(Vector2 terrainUV)
    {
        // The distance is taken against the last stored position, not the last call, so slow drift
        // still triggers a refresh once it adds up. For example, 0.003 in x plus 0.002 in y gives
        // 0.005, which is past 0.004.
        float distCheck = Mathf.Abs(m_samplePosition.x - terrainUV.x) + Mathf.Abs(m_samplePosition.y - terrainUV.y);
        m_forceRefresh = distCheck > 0.004f;
        if (m_forceRefresh)
        {
            m_samplePosition = terrainUV;
            UpdateIfNeeded();
        }
    }

    /// <summary>
    ///     Takes the splat textures and grounds of a new track.
    /// </summary>
    public void SetNewTrack(Material terrainMaterial, Ground[] grounds)
    {
        // A null texture is kept as null and marks that splat as unavailable. A texture that is
        // not a Texture2D makes the cast throw.
        m_splat0 = (Texture2D)terrainMaterial.GetTexture(c_propertyID_SplatTex0);
        m_splat1 = (Texture2D)terrainMaterial.GetTexture(c_propertyID_SplatTex1);
        Texture2D noiseTexture = (Texture2D)terrainMaterial.GetTexture(c_propertyID_NoiseTex);


        m_grounds = grounds;
        // Null entries are flagged so they are skipped in blending and never chosen as primary.
        // Index i pairs with weight i, so at most eight grounds fit.
        m_groundAvailable = new bool[m_grounds.Length];
        for (int i = 0; i < m_grounds.Length; i++)
        {
            m_groundAvailable[i] = m_grounds[i] != null;
        }

        m_splat0Available = m_splat0 != null;
        m_splat1Available = m_splat1 != null;

        m_initialized = true;
    }

    private void UpdateIfNeeded()
    {
        if (!m_initialized)
        {
            return;
        }

        // To save performance, ensure that only one per frame update is done.
        if (m_forceRefresh || Time.frameCount > m_lastFrame)
        {
            // Weights must be read before the sums are rebuilt from them.
            UpdateGroundWeights(m_samplePosition);

            m_grip = 0f;
            m_drag = 0f;
            m_particleCount = 0f;
            m_dustParticleCount = 0f;
            m_particleWeight = 0f;
            m_particleSize = 0f;
            // Sums start at zero and are not normalized, so they scale with the total splat
            // weight. For example, weights 0.25 and 0.75 with grips 1 and 0.2 give a grip of 0.4.
            m_groundColor = ColorConstant.black;

            for (int i = 0; i < m_grounds.Length; i++)
            {
                if (m_groundAvailable[i] && m_groundWeights[i] > 0f)
                {
                    m_grip += m_groundWeights[i] * m_grounds[i].Grip;
                    m_drag += m_groundWeights[i] * m_grounds[i].Drag;
                    m_particleCount += m_groundWeights[i] * m_grounds[i].ParticleCount;
                    m_dustParticleCount += m_groundWeights[i] * m_grounds[i].DustParticleCount;
                    m_particleWeight += m_groundWeights[i] * m_grounds[i].ParticleWeight;
                    m_particleSize += m_groundWeights[i] * m_grounds[i].ParticleSize;
                    m_groundColor += m_groundWeights[i] * m_grounds[i].Color;
                }
            }

            // When no usable ground wins, the previous audio group is kept.
            if (m_primaryGround < m_grounds.Length && m_groundAvailable[m_primaryGround])
            {
                m_groundAudioGroup = m_grounds[m_primaryGround].GroundAudio;
            }

            // Later reads in the same frame reuse these values.
            m_lastFrame = Time.frameCount;
            m_forceRefresh = false;
        }
    }

    private void UpdateGroundWeights(Vector2 uv)
    {
        int available = 0;
        if (m_splat0Available)
        {
            // For example, u = 0.5 on a 1024-wide texture gives x = 512. GetPixel needs a readable
            // texture, and u = 1 lands one past the edge, handled by the wrap mode.
            Color readColor = m_splat0.GetPixel(Mathf.RoundToInt(uv.x * m_splat0.width), Mathf.RoundToInt(uv.y * m_splat0.height));
            m_groundWeights[0] = readColor.r;
            m_groundWeights[1] = readColor.g;
            m_groundWeights[2] = readColor.b;
            m_groundWeights[3] = readColor.a;
            available = 4;

            // Channels 4 to 7 are read only when the first splat exists.
            if (m_splat1Available)
            {
                readColor = m_splat1.GetPixel(Mathf.RoundToInt(uv.x * m_splat1.width), Mathf.RoundToInt(uv.y * m_splat1.height));
                m_groundWeights[4] = readColor.r;
                m_groundWeights[5] = readColor.g;
                m_groundWeights[6] = readColor.b;
                m_groundWeights[7] = readColor.a;
                available = 8;
            }
            else
            {
                // Zeroed so no earlier weights leak into the blend.
                m_groundWeights[4] = 0f;
                m_groundWeights[5] = 0f;
                m_groundWeights[6] = 0f;
                m_groundWeights[7] = 0f;
            }
        }
        else
        {
            m_groundWeights[0] = 0f;
            m_groundWeights[1] = 0f;
            m_groundWeights[2] = 0f;
            m_groundWeights[3] = 0f;
        }

        // Strict comparison makes the lowest index win ties. If all weights are zero, the previous
        // primary ground stays.
        float checkLargest = 0f;
        for (int i = 0; i < available; i++)
        {
            if (checkLargest < m_groundWeights[i] && i < m_grounds.Length && m_groundAvailable[i])
            {
                checkLargest = m_groundWeights[i];
                m_primaryGround = i;
            }
        }
    }

}
