// Stand-in for Unity's UnityEngine.Material and Shader (the real engine cannot be had here): nothing is drawn;
// a material keeps its colour and the textures of its asset, and Shader keeps the global values set on it.
//
// Asset (Resources/<path>.json):
// { "type": "UnityEngine.Material", "m_color": [1, 1, 1, 1],
//   "m_textures": [ { "name": "_SplatTex0", "texture": "@Textures/Splat0" } ] }
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [Serializable]
        private class TextureProperty
        {
            public string name;
            public Texture texture;
        }

        [SerializeField] private Color m_color = Color.white;
        [SerializeField] private List<TextureProperty> m_textures = new List<TextureProperty>();

        /// <summary>The main colour ("_Color").</summary>
        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>The texture of a property (by its Shader.PropertyToID number), or null when the material has none.</summary>
        public Texture GetTexture(int nameID)
        {
            string name = Shader.PropertyName(nameID);
            TextureProperty p = m_textures.Find(t => t.name == name);
            return p != null ? p.texture : null;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        private static readonly List<string> s_names = new List<string>();
        private static readonly Dictionary<string, float> s_globalFloats = new Dictionary<string, float>();
        private static readonly Dictionary<string, Color> s_globalColors = new Dictionary<string, Color>();

        /// <summary>A number for a property name: the same name always gives the same number.</summary>
        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id))
            {
                id = s_names.Count + 1;
                s_ids[name] = id;
                s_names.Add(name);
            }
            return id;
        }

        internal static string PropertyName(int id)
        {
            return id >= 1 && id <= s_names.Count ? s_names[id - 1] : null;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            s_globalFloats[name] = value;
        }

        public static void SetGlobalColor(string name, Color value)
        {
            s_globalColors[name] = value;
        }
    }
}
