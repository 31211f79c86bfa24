using UnityEngine;
using System;

/// <summary>
/// This class contains a collection of settings that define behaviour aspects that are conservative to other
/// project files and can not (yet) be set elsewhere. Values should be copied from this file to other files where
/// they really belong if project conditions change.
/// </summary>
/// 
[Obsolete("Use GameConfig for global configuration values")]
public static class ParameterCollection
{
    /// <summary>
    /// This is a value range to define how many segments of the current (real dead-end) route should be
    /// displayed in screen <see cref="RouteScreen"/>. Currently used in condition to repeat current route on preview on terrain.
    /// </summary>
    public static float MENU_ROUTE_PREVIEW_DISTANCE = 25.0f;

    /// <summary>
    /// This defines the height difference of the player outfit to the route menu
    /// used to determine if user wants to see his holoform in workshop screen.
    /// </summary>
    public static float MENU_WORKSHOP_HEIGHT = 12.0f;

    /// <summary>
    /// These fields are static and not readonly. Obsolete without the error flag only raises
    /// compile warnings, so existing readers still build and any code can still change these
    /// values.
    /// </summary>
    [Obsolete("Load one section ahead, will be completely removed when switching to chunk based level loading system.")]
    public static bool LOAD_NEXT_SECTION = true;
}
