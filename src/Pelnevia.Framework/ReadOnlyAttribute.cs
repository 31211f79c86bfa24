using UnityEngine;

namespace Pelnevia.Framework
{
    /// <summary>Shows a serialized field in the inspector without letting it be edited (the game sets it itself).</summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
