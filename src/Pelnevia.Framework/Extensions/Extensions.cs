// The framework's extensions namespace. Game files import it but call no extension from it: the extensions they call
// live where their callers see them (GameObjectExtensions in Pelnevia, the string and int ones in Pelnevia.Framework.Helper).
// Like the other only-imported namespaces, it holds one small internal type so that the `using` resolves.

namespace Pelnevia.Framework.Extensions
{
    /// <summary>
    /// Removing this type leaves the namespace empty, and the files that import it no longer
    /// compile.
    /// </summary>
    internal static class ExtensionsNamespace { }
}
