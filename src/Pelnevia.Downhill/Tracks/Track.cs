using Pelnevia.Downhill.Cameras;
using Pelnevia.Downhill.Effects;
using Pelnevia.Downhill.Environment.Weather;
using Pelnevia.Downhill.Spectators;
using Pelnevia.Framework;
using Pelnevia.Framework.Constants;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Pelnevia.Downhill.Tracks
{
    /// <summary>
    /// Blend durations, in the same units as GameTime.deltaTime. A value at or below 0.001 switches
    /// instantly.
    /// </summary>
    [Serializable]
    public class TransitionTimes
    {
        /// <summary>
        /// The time it takes to blend the fog and the view direction.
        /// </summary>
        public float camera = 10.0f;

        /// <summary>
        /// The time it takes to blend to new ambient light, sun, wind and post processing.
        /// </summary>
        public float environment = 10.0f;

        private static TransitionTimes zero;
        /// <summary>
        /// No time at all to blend.
        /// </summary>
        public static TransitionTimes Zero
        {
            get
            {
                // Created once and shared. Changing its fields changes the blend of every caller
                // that uses Zero.
                if (zero == null)
                {
                    zero = new TransitionTimes();
                    zero.camera = 0f;
                    zero.environment = 0f;
                }
                return zero;
            }
        }
    }


    /// <summary>
    /// One terrain section of a route. Connection indices place it against its neighbours, and it
    /// blends the global lighting, fog, wind and post processing when it becomes primary.
    /// </summary>
    public class Track : MonoBehaviour
    {
        /// <summary>
        /// Type of the connections that are available for this track.
        /// </summary>
        public enum ConnectionSide
        {
            /// <summary>
            /// The values are used arithmetically: index = side * trackConnectionsPerSide +
            /// subindex. Reordering them moves every connection.
            /// </summary>
            Top = 0,
            Right = 1,
            Bottom = 2,
            Left = 3
        }

        [SerializeField]
        private string m_name;
        [SerializeField]
        private float m_viewDirection = 0.0f;
        [SerializeField]
        private float m_ambientIntensity = 1.0f;

        [SerializeField]
        private Color m_ambientLightHigh;
        [SerializeField]
        private Color m_ambientLightMid;
        [SerializeField]
        private Color m_ambientLightLow;
        [SerializeField]
        private Light m_sun = null;
        [SerializeField]
        private Quaternion m_sunRotation;
        [SerializeField]
        private Color m_sunColor;
        [SerializeField]
        private float m_sunIntensity;
        [SerializeField]
        private Color m_fogColor = Color.white;
        [SerializeField]
        private float m_fogStart = 100.0f;
        [SerializeField]
        private float m_fogEnd = 10000.0f;
        [SerializeField]
        private PostProcessProfile m_postProcessProfile = null;

        [SerializeField]
        private WindParameter m_windParameter;

        [HideInInspector, SerializeField]
        private Ground[] m_grounds;
        [HideInInspector, SerializeField]
        private Material m_terrainMaterial;
        [ReadOnly, SerializeField]
        private TerrainSize m_terrainSize;
        [ReadOnly, SerializeField]
        private float m_terrainHeight;
        [HideInInspector, SerializeField]
        private int m_trackConnectionEntrance;
        [HideInInspector, SerializeField]
        private int m_trackConnectionExit;
        [HideInInspector, SerializeField]
        private int m_trackConnectionVerticalOffset;

        private Transform m_startPosition;
        private TrackFinishLine m_finishLine;
        private ISceneTimeDisplay m_inSceneTimeDisplay;
        private VehicleTrigger[] m_vehicleTrigger;

        /// <summary>
        /// The starting position for this track.
        /// </summary>
        public Transform StartTransform => m_startPosition;

        /// <summary>
        /// The position of the finish line.
        /// </summary>
        public Transform FinishTransform => m_finishLine.transform;

        /// <summary>
        /// The material of the terrain.
        /// </summary>
        public Material terrainMaterial
        {
            get { return m_terrainMaterial; }
            set
            {
                m_terrainMaterial = value;
            }
        }

        public Light sun
        {
            get { return m_sun; }
            set
            {
                m_sun = value;
            }
        }
        public Quaternion sunRotation
        {
            get { return m_sunRotation; }
        }
        public Color sunColor
        {
            get { return m_sunColor; }
        }
        public float sunIntensity
        {
            get { return m_sunIntensity; }
        }
        public PostProcessProfile postProcessProfile
        {
            get { return m_postProcessProfile; }
        }

        public Ground[] grounds
        {
            get {  return m_grounds; }
        }
        /// <summary>
        /// Hides UnityEngine.Object.name, so through a Track reference this yields the serialized
        /// m_name, not the GameObject's name.
        /// </summary>
        public string name => m_name;

        public TrackFinishLine trackFinishLine => m_finishLine;

        /// <summary>
        /// The wind parameter of the track.
        /// </summary>
        public WindParameter windParameter => m_windParameter;

        /// <summary>
        /// The terrain size.
        /// </summary>
        public TerrainSize terrainSize => m_terrainSize;

        /// <summary>
        /// The terrain height.
        /// </summary>
        public float terrainHeight => m_terrainHeight;

        /// <summary>
        /// Defines how many connection points per side this track has.
        /// </summary>
        public int trackConnectionsPerSide => TrackTerrainHelper.GetConnectionCountPerSide(m_terrainSize);

        /// <summary>
        /// Defines the connection index for the entrance of the track
        /// </summary>
        public int trackConnectionEntrance => m_trackConnectionEntrance;

        /// <summary>
        /// Defines the connection index for the exit of the track
        /// </summary>
        public int trackConnectionExit => m_trackConnectionExit;

        /// <summary>
        /// Defines the vertical offset between this track and the previous one.
        /// </summary>
        public int trackConnectionVerticalOffset => m_trackConnectionVerticalOffset;

        /// <summary>
        /// Shows the time on the in scene display, if available.
        /// </summary>
        public void InSceneHighscoreDisplay()
        {
            if (m_inSceneTimeDisplay != null)
            {
                m_inSceneTimeDisplay.SetTime();
            }
        }

        /// <summary>
        /// Resets the track.
        /// </summary>
        /// <param name="softReset">True if vehicle triggers and the display should stay untouched.</param>
        public void ResetTrack(bool softReset)
        {
            if (!softReset)
            {
                // Notify all vehicle triggers.
                if (m_vehicleTrigger != null)
                {
                    for (int i = 0; i < m_vehicleTrigger.Length; i++)
                    {
                        m_vehicleTrigger[i].Reset();
                    }
                }

                // Notify the display as well, if needed
                if (m_inSceneTimeDisplay != null)
                {
                    m_inSceneTimeDisplay.OnReset();
                }
            }
        }

        /// <summary>
        /// Each track needs a TrackStartPosition child, or Awake throws. It also needs a
        /// TrackFinishLine, which FinishTransform and the SetAs methods dereference.
        /// </summary>
        private void Awake()
        {
            // Get the starting position.
            m_startPosition = GetComponentInChildren<TrackStartPosition>().transform;

            // Get the finish line.
            m_finishLine = GetComponentInChildren<TrackFinishLine>();

            // Get in scene highscore, if available.
            m_inSceneTimeDisplay = GetComponentInChildren<ISceneTimeDisplay>();

            // Get vehicle trigger.
            m_vehicleTrigger = GetComponentsInChildren<VehicleTrigger>();

            // Check initial sun for color, rotation and intensity.
            ReadSunParameter();

            // Static batch the track, unless geometry instancing is used.
            if (!GameConfig.ActiveConfig.useGeometryInstancing)
            {
                // After combining, children can no longer move individually. The SetAs methods
                // therefore move only the root transform.
                StaticBatchingUtility.Combine(gameObject);
            }
            else
            {
                Pelnevia.Framework.Console.LogDebug(ConsoleCategory.Graphics, "No static batching is performed, since geometry instancing is used!");
            }

            // Set the region of the track.
            TrackRegionCollider.CreateRegion(this);
        }

        /// <summary>
        /// Stores the previous lighting parameter.
        /// </summary>
        public void SetPreviousLight(Color color, float intensity, Quaternion rotation)
        {
            m_hasPreviousSunParameter = true;
            m_previousSunColor = color;
            m_previousSunIntensity = intensity;
            m_previousSunRotation = rotation;
        }

        /// <summary>
        /// Make current sun parameter the previous one.
        /// </summary>
        public void SetCurrentAsPreviousLight()
        {
            m_hasPreviousSunParameter = true;
            // Requires m_sun to be set. ReadSunParameter tolerates a missing sun, but this method
            // does not.
            m_previousSunColor = m_sun.color;
            m_previousSunIntensity = m_sun.intensity;
            m_previousSunRotation = m_sun.transform.rotation;
        }

        /// <summary>
        /// Copy the current sun parameters, like rotation, color and intensity.
        /// When the sun is available, the parameters set in the inspector are overriden.
        /// </summary>
        public void ReadSunParameter()
        {
            // Without a sun, the inspector values remain the blend targets.
            if (m_sun != null)
            {
                m_sunColor = m_sun.color;
                m_sunIntensity = m_sun.intensity;
                m_sunRotation = m_sun.transform.rotation;
            }
        }

        /// <summary>
        /// Initializes the track.
        /// </summary>
        public void Initialize(bool isPrimaryScene, TransitionTimes blendTime = null)
        {
            // DO NOT REMOVE!
            StopCoroutine(nameof(SetEnvironmentParameter));

            // StopCoroutine by name only stops coroutines started by name, so both calls must keep
            // using the string form. Stopping first keeps two blends from writing RenderSettings
            // in the same frame. Non-primary tracks just end any running blend.
            if (isPrimaryScene)
            {
                if (blendTime == null)
                {
                    // A null blend time means an instant switch.
                    blendTime = TransitionTimes.Zero;
                }

                StartCoroutine(nameof(SetEnvironmentParameter), blendTime);
            }
        }

        private bool m_hasPreviousSunParameter;
        private Color m_previousSunColor;
        private float m_previousSunIntensity;
        private Quaternion m_previousSunRotation;
        private PostProcessProfile m_previousPostProcessProfile;

        /// <summary>
        /// Sets the environment parameter like ambient lighting, fog, wind and post processing during runtime.
        /// </summary>
        /// <param name="blendTime">How long it should take to make a smooth transition from one to the other environment.</param>
        private IEnumerator SetEnvironmentParameter(TransitionTimes blendTime)
        {
            // Note: this should be set immediately, because ambient parameter are set
            // on a per track bases.
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;

            float blendCamera = 0.0f;
            float blendEnvironment = 0.0f;
            float invBlendTimeCamera = 1.0f;
            float invBlendTimeEnvironment = 1f;

            // Near-zero durations start fully blended, which avoids dividing by them. Example: a
            // camera duration of 10 gives 0.1 per unit of deltaTime, finishing after 10.
            if (blendTime.camera <= 0.001f)
            {
                blendCamera = 1.0f;
            }
            else
            {
                invBlendTimeCamera /= blendTime.camera;
            }

            if (blendTime.environment <= 0.001f)
            {
                blendEnvironment = 1.0f;
            }
            else
            {
                invBlendTimeEnvironment /= blendTime.environment;
            }

            Color oldAmbientLightHigh = RenderSettings.ambientSkyColor;
            Color oldAmbientLightMid = RenderSettings.ambientEquatorColor;
            Color oldAmbientLightLow = RenderSettings.ambientGroundColor;
            Color oldFogColor = RenderSettings.fogColor;
            float oldFogStart = RenderSettings.fogStartDistance;
            float oldFogEnd = RenderSettings.fogEndDistance;
            // Start values are captured now, so a blend that replaces an interrupted one continues
            // from the partly blended state.
            WindParameter oldWindParameter = GlobalWind.GetBaseWindParameter();

            Color targetSunColor = m_sunColor;
            float targetSunIntensity = m_sunIntensity;
            Quaternion targetSunRotation = m_sunRotation;

            IPlayCamera playCam = CameraManager.playCamera;
            float oldViewDirection = playCam.GetViewDirection();

            RenderSettings.ambientMode = AmbientMode.Trilight;
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fog = true;

            // Set the post process volume to new target.
            GlobalPostProcessingVolume.SetNewTarget(m_postProcessProfile);

            {
                Color overallLight;
                // Runs only while a blend is below 1. The first pass uses factor 0, and exact
                // targets are written after the loop.
                while (blendCamera < 1.0f || blendEnvironment < 1.0f)
                {
                    float softBlendCamera = Mathf.SmoothStep(0.0f, 1.0f, blendCamera);
                    float softBlendEnvironment = Mathf.SmoothStep(0.0f, 1.0f, blendEnvironment);

                    // Ambient colours use the linear factor, while the sun and wind use the
                    // smoothed one.
                    RenderSettings.ambientSkyColor = Color.Lerp(oldAmbientLightHigh, m_ambientLightHigh, blendEnvironment);
                    RenderSettings.ambientEquatorColor = Color.Lerp(oldAmbientLightMid, m_ambientLightMid, blendEnvironment);
                    RenderSettings.ambientGroundColor = Color.Lerp(oldAmbientLightLow, m_ambientLightLow, blendEnvironment);

                    // The sun is animated only after SetPreviousLight or
                    // SetCurrentAsPreviousLight. Otherwise it is left as it is.
                    if (m_hasPreviousSunParameter)
                    {
                        m_sun.color = Color.Lerp(m_previousSunColor, targetSunColor, softBlendEnvironment);
                        m_sun.intensity = Mathf.Lerp(m_previousSunIntensity, targetSunIntensity, softBlendEnvironment);
                        m_sun.transform.rotation = Quaternion.Slerp(m_previousSunRotation, targetSunRotation, softBlendEnvironment);
                    }

                    // Roughly the mean of the three ambient colours plus 0.9 times the sun colour
                    // times its intensity. Example: ambient 0.3 grey and a white sun at intensity
                    // 1 give about 1.2 per channel. Alpha is then forced to 1.
                    overallLight = (RenderSettings.ambientSkyColor + RenderSettings.ambientEquatorColor + RenderSettings.ambientGroundColor) * 0.333f + (m_hasPreviousSunParameter ? m_sun.color * m_sun.intensity : sunColor * sunIntensity) * 0.9f;
                    overallLight.a = 1.0f;

                    Shader.SetGlobalColor("_OverallLight", overallLight);

                    RenderSettings.fogColor = Color.Lerp(oldFogColor, m_fogColor, softBlendCamera);
                    // Fog distances blend in log space, so they change by a constant ratio.
                    // Example: 100 to 10000 is 1000 at the halfway point, not 5050. The old start
                    // is clamped to 1 because Log(0) is negative infinity. Target distances must
                    // be positive.
                    RenderSettings.fogStartDistance = Mathf.Exp(Mathf.Lerp(Mathf.Log(Mathf.Max(oldFogStart, 1.0f)), Mathf.Log(m_fogStart), softBlendCamera));
                    RenderSettings.fogEndDistance = Mathf.Exp(Mathf.Lerp(Mathf.Log(oldFogEnd), Mathf.Log(m_fogEnd), softBlendCamera));

                    // Note: This should not disrupt the view (that might cause motion sickness)! Even if it follows exponential like the fog.
                    playCam.SetViewDirection(Mathf.SmoothStep(oldViewDirection, m_viewDirection, softBlendCamera));

                    GlobalWind.SetBaseWindParameter(WindParameter.Lerp(oldWindParameter, m_windParameter, softBlendEnvironment));

                    GlobalPostProcessingVolume.SetBlendValue(softBlendEnvironment);

                    // Advanced after applying, so every frame shows the previous step. Clamping to
                    // 1 ends the loop.
                    blendCamera = Mathf.Min(1.0f, blendCamera + GameTime.deltaTime * invBlendTimeCamera);
                    blendEnvironment = Mathf.Min(1.0f, blendEnvironment + GameTime.deltaTime * invBlendTimeEnvironment);

                    yield return null;
                }

                RenderSettings.ambientSkyColor = m_ambientLightHigh;
                RenderSettings.ambientEquatorColor = m_ambientLightMid;
                RenderSettings.ambientGroundColor = m_ambientLightLow;

                if (m_hasPreviousSunParameter)
                {
                    m_sun.color = targetSunColor;
                    m_sun.intensity = targetSunIntensity;
                    m_sun.transform.rotation = targetSunRotation;
                }

                // Uses the stored sun values even when the sun was not animated, matching the
                // non-animated branch inside the loop.
                overallLight = (m_ambientLightHigh + m_ambientLightMid + m_ambientLightLow) * 0.333f + sunColor * sunIntensity * 0.9f;
                overallLight.a = 1.0f;

                Shader.SetGlobalColor("_OverallLight", overallLight);
            }

            RenderSettings.fogColor = m_fogColor;
            RenderSettings.fogStartDistance = m_fogStart;
            RenderSettings.fogEndDistance = m_fogEnd;

            playCam.SetViewDirection(m_viewDirection);

            GlobalPostProcessingVolume.SetBlendValue(1.0f);

            GlobalWind.SetBaseWindParameter(m_windParameter);
        }

        /// <summary>
        /// Sets this track as a previous track and returns the offset that must be applied to the view camera.
        /// </summary>
        public Vector3 SetAsPreviousTrackAndGetOffset(Track currentTrack)
        {
            // Places this track so its exit meets the current track's entrance, raised by the
            // current track's vertical offset. Example: entrance (0,0,512), exit (256,0,0) and
            // offset 20 give (-256,20,512).
            Vector3 offset = currentTrack.GetConnectionOffsetEntrance() - GetConnectionOffsetExit() + new Vector3(0, currentTrack.trackConnectionVerticalOffset, 0);
            transform.position = offset;
            // Neighbours shown for continuity get no active finish line and no lights.
            // SetAsCurrentTrackAndGetOffset turns both back on.
            m_finishLine.SetActive(false);
            gameObject.DisableComponentsInChildren<Light>();
            return offset;
        }

        /// <summary>
        /// Sets this track as the next track and returns the offset that must be applied to the view camera.
        /// </summary>
        public Vector3 SetAsNextTrackAndGetOffset(Track currentTrack)
        {
            // Places this track so its entrance meets the current exit, lowered by this track's
            // own vertical offset.
            Vector3 offset = currentTrack.GetConnectionOffsetExit() - GetConnectionOffsetEntrance() + new Vector3(0, -trackConnectionVerticalOffset, 0);
            transform.position = offset;
            m_finishLine.SetActive(false);
            gameObject.DisableComponentsInChildren<Light>();
            return offset;
        }

        /// <summary>
        /// Sets this track as the current track and returns the offset that must be applied to the view camera.
        /// </summary>
        public Vector3 SetAsCurrentTrackAndGetOffset()
        {
            // The current track always sits at the origin, and neighbours are placed relative to
            // it.
            transform.position = Vector3Constant.zero;
            m_finishLine.SetActive(true);
            gameObject.EnableComponentsInChildren<Light>();

            if (m_inSceneTimeDisplay != null)
            {
                m_inSceneTimeDisplay.SetActive();
                // The in-scene time is filled in only on the route's last section.
                if (RouteManager.IsLastSection())
                {
                    m_inSceneTimeDisplay.SetTime();
                }
            }

            return Vector3Constant.zero;
        }

        /// <summary>
        /// The local position of the entrance connection.
        /// </summary>
        /// <returns></returns>
        public Vector3 GetConnectionOffsetEntrance()
        {
            return GetConnectionOffset(m_trackConnectionEntrance);
        }

        /// <summary>
        /// The local position of the exit connection.
        /// </summary>
        /// <returns></returns>
        public Vector3 GetConnectionOffsetExit()
        {
            return GetConnectionOffset(m_trackConnectionExit);
        }

        /// <summary>
        /// The coordinates of the connection.
        /// </summary>
        private Vector3 GetConnectionOffset(int connectionIndex)
        {
            // The indices run around the edge in one direction. Top goes up in x at z = height,
            // Right goes down in z at x = width, Bottom goes down in x at z = 0, and Left goes up
            // in z at x = 0. Example: 4 per side and width 512 put Top subindex 1 at x 128 and
            // Bottom subindex 1 at x 256.
            Vector3 position = new Vector3(0.0f, 0.0f, 0.0f);

            int terrainEdgeWidth, terrainEdgeHeight;
            TrackTerrainHelper.GetTerrainSize(m_terrainSize, out terrainEdgeWidth, out terrainEdgeHeight);
            ConnectionSide connectionSide;
            int subindex;
            GetConnectionSide(connectionIndex, out connectionSide, out subindex);
            if (connectionSide == ConnectionSide.Right)
            {
                position.x = terrainEdgeWidth;
            }
            else
            {
                position.x = 0;
                if (connectionSide == ConnectionSide.Bottom)
                {
                    position.x += (float)((trackConnectionsPerSide - subindex - 1) * terrainEdgeWidth) / (float)trackConnectionsPerSide;
                }
                else if (connectionSide == ConnectionSide.Top)
                {
                    position.x += (float)(subindex * terrainEdgeWidth) / (float)trackConnectionsPerSide;
                }
            }

            if (connectionSide == ConnectionSide.Top)
            {
                position.z = terrainEdgeHeight;
            }
            else
            {
                position.z = 0;
                if (connectionSide == ConnectionSide.Right)
                {
                    position.z += (float)((trackConnectionsPerSide - subindex - 1) * terrainEdgeHeight) / (float)trackConnectionsPerSide;
                }
                else if (connectionSide == ConnectionSide.Left)
                {
                    position.z += (float)(subindex * terrainEdgeHeight) / (float)trackConnectionsPerSide;
                }
            }
            return position;
        }

        /// <summary>
        /// Checks if the entrance connection is compatible with the exit connection of the previous track.
        /// </summary>
        public bool ConnectionToPreviousIsOK(Track prevTrack)
        {
            // Only the sides must face each other. Subindices are not compared, and the shared out
            // variable is simply overwritten.
            ConnectionSide connectionA, connectionB;
            int subindex;
            prevTrack.GetConnectionSide(prevTrack.m_trackConnectionExit, out connectionA, out subindex);
            GetConnectionSide(m_trackConnectionEntrance, out connectionB, out subindex);
            if (connectionA == ConnectionSide.Top)
            {
                return connectionB == ConnectionSide.Bottom;
            }
            else if (connectionA == ConnectionSide.Right)
            {
                return connectionB == ConnectionSide.Left;
            }
            else if (connectionA == ConnectionSide.Bottom)
            {
                return connectionB == ConnectionSide.Top;
            }
            else if (connectionA == ConnectionSide.Left)
            {
                return connectionB == ConnectionSide.Right;
            }
            // Reached when an index maps outside the four sides.
            return false;
        }

        /// <summary>
        /// Splits a connection index into its side and the index on that side.
        /// </summary>
        public void GetConnectionSide(int connectionIndex, out ConnectionSide connectionSide, out int subindex)
        {
            // trackConnectionsPerSide must be positive, or the modulo throws. Example: 4 per side
            // and index 9 give subindex 1 on side 2, which is Bottom.
            subindex = connectionIndex % trackConnectionsPerSide;
            connectionSide = (ConnectionSide)((connectionIndex - subindex) / trackConnectionsPerSide);
        }

        private void OnDrawGizmosSelected()
        {
            int width, height;
            TrackTerrainHelper.GetTerrainSize(m_terrainSize, out width, out height);
            // Integer division happens before the float conversion. Example: 500 / 3 gives 166.
            float tileWidth = width / trackConnectionsPerSide;
            float tileHeight = height / trackConnectionsPerSide;

            ConnectionSide connectionSide;
            int subindex;
            GetConnectionSide(m_trackConnectionEntrance, out connectionSide, out subindex);

            Gizmos.color = Color.blue;
            // Centres a one-tile cube half a tile from the connection point. It shifts toward -x
            // for Left and -z for Bottom, and toward +x and +z otherwise.
            Gizmos.DrawCube(GetConnectionOffsetEntrance() - new Vector3(tileWidth * 0.5f, 0f, tileHeight * 0.5f) + new Vector3(connectionSide == ConnectionSide.Left ? 0f : tileWidth, 0, connectionSide == ConnectionSide.Bottom ? 0f : tileHeight) + transform.position, new Vector3(tileWidth, 2f, tileHeight));
            
            GetConnectionSide(m_trackConnectionExit, out connectionSide, out subindex);
            Gizmos.color = Color.red;
            Gizmos.DrawCube(GetConnectionOffsetExit() - new Vector3(tileWidth * 0.5f, 0f, tileHeight * 0.5f) + new Vector3(connectionSide == ConnectionSide.Left ? 0f : tileWidth, 0, connectionSide == ConnectionSide.Bottom ? 0f : tileHeight) + transform.position, new Vector3(tileWidth, 2f, tileHeight));
        }
    }
}
