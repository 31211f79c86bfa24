// Stand-in for Unity's Post Processing Stack v2 effect settings (UnityEngine.Rendering.PostProcessing: PostProcessEffectSettings,
// ParameterOverride, DepthOfField, Vignette) (the package cannot be had here): parameters keep their values; nothing is rendered.
// The game's own scripts touch none of these directly; they are here for the depth of field and vignette of its camera effects.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>A setting of an effect and whether the profile overrides it.</summary>
    [Serializable]
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;

        /// <summary>Sets the value and marks it as overridden.</summary>
        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        public static implicit operator T(ParameterOverride<T> prop)
        {
            return prop.value;
        }
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    [Serializable]
    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    /// <summary>The settings of one effect in a profile.</summary>
    public abstract class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = true };
    }

    public sealed class DepthOfField : PostProcessEffectSettings
    {
        /// <summary>Distance to the point of focus, in metres.</summary>
        public FloatParameter focusDistance = new FloatParameter { value = 10f };
    }

    public sealed class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
    }
}
