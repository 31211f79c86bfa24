// Stand-in for Unity's Object.Instantiate (the real engine cannot be had here): deep copy with references remapped.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so)
                {
                    Lifecycle.AssetCreated(so);
                }
                return copy;
            }
            GameObject root = CopyHierarchy(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    Serialization.CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.localPosition = position.Value;
                root.transform.localRotation = rotation.Value;
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, worldPositionStays);
            }
            else
            {
                root.m_scene = SceneRegistry.ActiveSceneData;
                root.m_scene.roots.Add(root);
                Lifecycle.BecameLive(root);
            }
            return map[original];
        }

        /// <summary>Copies the objects and creates the components (their fields are copied once every copy exists).</summary>
        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, (SceneData)null);
            go.m_activeSelf = source.m_activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            Transform from = source.transform;
            if (from is RectTransform)
            {
                RectTransform rt = new RectTransform();
                go.transform.CopyTo(rt);
                go.ReplaceTransform(rt);
                Serialization.CopyFields(from, rt, null);
            }
            go.transform.localPosition = from.localPosition;
            go.transform.localRotation = from.localRotation;
            go.transform.localScale = from.localScale;
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            map[source] = go;
            map[from] = go.transform;
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).SetEnabledSilently(b.enabled);
                }
                map[c] = copy;
            }
            foreach (Transform child in from.m_children)
            {
                CopyHierarchy(child.gameObject, go.transform, map);
            }
            return go;
        }
    }
}
