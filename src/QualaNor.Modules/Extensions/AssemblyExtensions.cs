/*
 * Tells whether an assembly belongs to one of the listed name roots.
 */
using System.Linq;
using System.Reflection;

namespace QualaNor.Modules.Extensions;

public static class AssemblyExtensions
{
    public static bool IsOwnedBySylenix(this Assembly assembly)
    {
        var assemblyName = assembly.GetName().Name;
        // The dot check keeps a name such as "SylenixTools" from matching "Sylenix", while
        // "Sylenix.Core" matches.
        var isSylenixAssembly = SYLENIX_NAMESPACES.Any(m => assemblyName == m || assemblyName!.StartsWith(m + "."));
        return isSylenixAssembly;
    }

    private static readonly string[] SYLENIX_NAMESPACES =
    [
        "Sylenix",
        "QualaNor",
    ];
}
