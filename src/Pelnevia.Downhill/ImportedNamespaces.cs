// These namespaces of the game are only imported (a `using` in its files); no file names a type from them.
// C# resolves a `using` only for a namespace that holds a type, so each holds one small internal type and nothing else.

namespace Pelnevia.Downhill.Spectators
{
    /// <summary>
    /// Keep these types. Without one, every `using` of its namespace stops compiling.
    /// </summary>
    internal static class SpectatorsNamespace { }
}

namespace Pelnevia.Downhill.Spectators.Clothing
{
    internal static class ClothingNamespace { }
}

namespace Pelnevia.Downhill.Cameras.Splines
{
    internal static class SplinesNamespace { }
}

namespace Pelnevia.Downhill.AssetManagement
{
    internal static class AssetManagementNamespace { }
}

namespace Pelnevia.Downhill.SaveGame.Storage
{
    internal static class StorageNamespace { }
}

namespace Pelnevia.Downhill.Players.Ragdoll
{
    internal static class RagdollNamespace { }
}

namespace Pelnevia.Downhill.Input.InputResponses
{
    internal static class InputResponsesNamespace { }
}
