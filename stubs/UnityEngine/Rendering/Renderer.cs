// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and MaterialPropertyBlock (the real engine cannot be had here):
// nothing is drawn; a renderer knows whether it is enabled, its material and the property block set on it.
//
// In a prefab: { "type": "UnityEngine.MeshRenderer", "m_sharedMaterial": "@Materials/Arrow" }
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_enabled = true;
        [SerializeField] private Material m_sharedMaterial;
        [NonSerialized] private Material m_instanceMaterial;
        [NonSerialized] private MaterialPropertyBlock m_propertyBlock;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>The renderer's own copy of its material, made on first use, so that changes touch no other renderer.</summary>
        public Material material
        {
            get
            {
                if (m_instanceMaterial == null && m_sharedMaterial != null)
                {
                    m_instanceMaterial = Instantiate(m_sharedMaterial);
                    m_instanceMaterial.name = m_sharedMaterial.name + " (Instance)";
                    m_sharedMaterial = m_instanceMaterial;
                }
                return m_instanceMaterial;
            }
            set
            {
                m_sharedMaterial = value;
                m_instanceMaterial = value;
            }
        }

        /// <summary>Copies the renderer's property block (empty if none) into the given one.</summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyFrom(m_propertyBlock);
        }

        /// <summary>Keeps a copy of the block; null removes it.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                m_propertyBlock = null;
                return;
            }
            m_propertyBlock = new MaterialPropertyBlock();
            m_propertyBlock.CopyFrom(properties);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value)
        {
            m_vectors[name] = value;
        }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_vectors.Clear();
            if (other != null)
            {
                foreach (KeyValuePair<string, Vector4> pair in other.m_vectors)
                {
                    m_vectors[pair.Key] = pair.Value;
                }
            }
        }
    }
}
