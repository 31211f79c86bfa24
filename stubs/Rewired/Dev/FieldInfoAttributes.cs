// Stand-in for Rewired's Rewired.Dev field-info attributes (the plug-in cannot be had here): they mark the generated constants in RewiredConsts.
using System;

namespace Rewired.Dev
{
    /// <summary>Marks a constant holding an action id.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfo : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    /// <summary>Marks a constant holding a player id.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfo : Attribute
    {
        public string friendlyName;
    }
}
