// These namespaces of the framework are only imported by the game (a `using` in its files); it names no type from them.
// C# resolves a `using` only for a namespace that holds a type, so each holds one small internal type and nothing else.

namespace Pelnevia.Framework.Async
{
    /// <summary>
    /// Keep this type although nothing uses it: without it the namespace is empty, and every
    /// `using` of it stops compiling.
    /// </summary>
    internal static class AsyncNamespace { }
}

namespace Pelnevia.Framework.Singleton
{
    internal static class SingletonNamespace { }
}

namespace Pelnevia.Framework.ScreenManagement
{
    internal static class ScreenManagementNamespace { }
}

namespace Pelnevia.Framework.ToolView.InfoWindowEditor
{
    internal static class InfoWindowEditorNamespace { }
}

namespace Pelnevia.Framework.GamePlatform.Devices
{
    internal static class DevicesNamespace { }
}

namespace Pelnevia.Framework.Input
{
    internal static class InputNamespace { }
}

namespace Pelnevia.Framework.Unity
{
    internal static class UnityNamespace { }
}
