/*
 * Keeps a singleton, created on first use, that cross-fades global PostProcessVolumes between
 * profiles. SetNewTarget pushes a profile onto a stack of volume groups, reusing a pooled inactive
 * volume or creating a child one, and resets the priorities so the newest volume is on top.
 * SetBlendValue then fades the newest volume up from its minWeight and each older one from the
 * weight it had when the push happened toward its minWeight. Once the blend reaches 0.995, the
 * older volumes are disabled and moved to the pool, and the one that remains is fixed at full
 * weight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Effects
{
    [ExecuteInEditMode]
    public class GlobalPostProcessingVolume : MonoBehaviour
    {
        /// <summary>
        /// The newest volume gets this priority. Each older one gets one less per step below the
        /// top.
        /// </summary>
        private const int PRIORITY_TOP = 5;

        private static GlobalPostProcessingVolume s_instance;
        private static GlobalPostProcessingVolume Instance
        {
            get
            {
                // Created on first access. In edit mode the object is HideAndDontSave, so it does
                // not appear in the hierarchy and is not saved with the scene.
                if (s_instance == null)
                {
                    var go = new GameObject("GlobalPostProcessingVolume");
                    if(!Application.isPlaying)
                    {
                        go.hideFlags = HideFlags.HideAndDontSave;
                    }
                    s_instance = go.AddComponent<GlobalPostProcessingVolume>();
                }

                return s_instance;
            }
        }

        /// <summary>
        /// The blending stack, oldest first; the last entry is the current target.
        /// m_inactiveVolumes holds disabled volumes waiting to be reused.
        /// </summary>
        private List<VolumeGroup> m_volumes;
        private List<VolumeGroup> m_inactiveVolumes;

        /// <summary>
        /// Set when a blend reaches its end. While it is set, UpdateVolumes does nothing, until a
        /// new target clears it.
        /// </summary>
        private bool m_blendComplete;
        private float m_blend;

        private void OnEnable()
        {
            m_volumes = new List<VolumeGroup>(2);
            m_inactiveVolumes = new List<VolumeGroup>(2);
        }

        private void OnDisable()
        {
            // Play mode uses Destroy. Edit mode needs DestroyImmediate, because Destroy is not
            // allowed outside play mode.
            if (Application.isPlaying)
            {
                foreach (var volume in m_volumes)
                {
                    Destroy(volume.volume.gameObject);
                }

                foreach (var volume in m_inactiveVolumes)
                {
                    Destroy(volume.volume.gameObject);
                }
            }
            else
            {
                foreach (var volume in m_volumes)
                {
                    DestroyImmediate(volume.volume.gameObject);
                }

                foreach (var volume in m_inactiveVolumes)
                {
                    DestroyImmediate(volume.volume.gameObject);
                }
            }
        }

        public static void SetNewTarget(PostProcessProfile profile)
        {
            Instance.AddNewTargetToStack(profile);
        }

        public static void SetBlendValue(float blend)
        {
            // The blend is clamped to 0–1 before use. It has no visible effect once the blend is
            // complete.
            Instance.m_blend = Mathf.Clamp01(blend);
            Instance.UpdateVolumes();
        }

        private void AddNewTargetToStack(PostProcessProfile profile)
        {
            // A null profile reuses the current top's profile, so the look carries over. With an
            // empty stack it only logs a warning and returns.
            if(profile == null)
            {
                if(m_volumes.Count > 0)
                {
                    profile = m_volumes[m_volumes.Count - 1].volume.sharedProfile;
                }
                else
                {
                    Console.LogWarning(ConsoleCategory.Graphics, "No PostProcessProfile is assigned to the current Track and no previous Track exists. Assign a Profile at least to the first Track of a Route!");
                    return;
                }
            }

            if(m_volumes.Count > 0)
            {
                // A repeat of the current top's profile, matched by instance ID, is not pushed. If
                // a blend is still running, the top is retargeted to go from its present weight to
                // 1 over the rest of the blend.
                if (profile.GetInstanceID() == m_volumes[m_volumes.Count - 1].ID)
                {
                    //new profile matches current
                    if (m_blendComplete)
                    {
                        //blend already complete, leave it
                        return;
                    }
                    else
                    {
                        //blend to full weight of current
                        var lastVolume = m_volumes[m_volumes.Count-1];
                        lastVolume.maxWeight = 1f;
                        lastVolume.minWeight = lastVolume.volume.weight;
                        m_volumes[m_volumes.Count - 1] = lastVolume;
                        return;
                    }
                }
            }

            //match not found, find new volume
            var volume = GetExistingOrNewVolume(profile);

            //add to back of list, new blending stack
            m_volumes.Add(volume);

            //fix priorities
            VolumeGroup currentVolume;
            // Walks from the top down. With 3 volumes, indices 0, 1 and 2 get priorities 3, 4 and
            // 5. Each older volume's maxWeight takes its current weight, so its fade-out starts
            // from where it is, with no jump.
            for (int i = m_volumes.Count - 1; i >= 0; i--)
            {
                currentVolume = m_volumes[i];
                currentVolume.volume.priority = PRIORITY_TOP - (m_volumes.Count - 1 - i);

                if(i < m_volumes.Count-1)
                {
                    currentVolume.maxWeight = m_volumes[i].volume.weight;
                }

                m_volumes[i] = currentVolume;
            }

            // Restarting the blend at 0 puts the new top at its minWeight of 0 and the older
            // volumes at their captured weights.
            m_blend = 0f;
            m_blendComplete = false;
            UpdateVolumes();
        }

        private VolumeGroup GetExistingOrNewVolume(PostProcessProfile profile)
        {
            VolumeGroup volume = new VolumeGroup();
            // Reuses the first pooled volume when there is one; otherwise it creates a child
            // volume on the post-process layer. Priority 2 is replaced by the priority loop in
            // AddNewTargetToStack.
            if (m_inactiveVolumes.Count < 1)
            {
                //create new one
                var go = new GameObject("PostProcessingVolume_" + profile.name);
                if (!Application.isPlaying)
                {
                    go.hideFlags = HideFlags.HideAndDontSave;
                }
                go.transform.SetParent(transform);
                go.layer = LayerCollection.PostProcessVolumeLayer;
                volume.volume = go.AddComponent<PostProcessVolume>();
                volume.volume.priority = 2;
                volume.volume.isGlobal = true;
                volume.volume.sharedProfile = profile;
                volume.volume.weight = 0f;
            }
            else
            {
                //reuse existing one
                volume = m_inactiveVolumes[0];
                volume.volume.sharedProfile = profile;
                volume.volume.enabled = true;
                volume.volume.priority = 2;
                m_inactiveVolumes.RemoveAt(0);
            }

            // The profile's instance ID, which AddNewTargetToStack compares to spot a repeat
            // target.
            volume.ID = profile.GetInstanceID();
            volume.maxWeight = 1f;
            volume.minWeight = 0f;

            return volume;
        }

        private void UpdateVolumes()
        {
            if(m_volumes.Count < 1 || m_blendComplete)
            {
                return;
            }

            float blendWeight = m_blend;
            float blendWeightInverse = 1f - m_blend;

            // Older volumes use 1 − blend, and the top uses blend. For example, at blend 0.25 a
            // top with range 0–1 gets 0.25, while an older volume with max 0.8 and min 0 gets
            // Lerp(0, 0.8, 0.75) = 0.6.
            for (int i = 0; i < m_volumes.Count - 1; i++)
            {
                m_volumes[i].volume.weight = Mathf.Lerp(m_volumes[i].minWeight, m_volumes[i].maxWeight, blendWeightInverse);
            }
            m_volumes[m_volumes.Count - 1].volume.weight = Mathf.Lerp(m_volumes[m_volumes.Count - 1].minWeight, m_volumes[m_volumes.Count - 1].maxWeight, blendWeight);

            // At 0.995 or more, the blend counts as finished. Every volume but the top is disabled
            // and pooled, and the top is fixed at weight 1.
            if(m_blend >= 0.995f)
            {
                while (m_volumes.Count > 1)
                {
                    m_volumes[0].volume.enabled = false;
                    m_inactiveVolumes.Add(m_volumes[0]);
                    m_volumes.RemoveAt(0);
                }

                m_volumes[0].volume.weight = 1f;
                m_blendComplete = true;
            }
        }

        /// <summary>
        /// A struct, so changed copies must be written back into the list, as in m_volumes[i] =
        /// currentVolume.
        /// </summary>
        [System.Serializable]
        private struct VolumeGroup
        {
            public PostProcessVolume volume;
            public float maxWeight;
            public float minWeight;
            public int ID;
        }
    }
}
