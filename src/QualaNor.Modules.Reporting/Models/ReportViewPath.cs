/*
 * Describes a report view with a compiled view descriptor, a display name and an optional filter
 * type. The filter type is stored as a type-name string, so it serializes to JSON while the Type
 * property itself is ignored.
 */
using Sylenix;
using Sylenix.CS.Attributes;
using Microsoft.AspNetCore.Mvc.Razor.Compilation;
using Newtonsoft.Json;
using QualaNor.Modules.Interfaces;
using System.Linq.Expressions;

namespace QualaNor.Modules.Reporting.Models;

[JSViewModel]
public class ReportViewPath
{
    public CompiledViewDescriptor? ViewDescriptor { get; init; }
    
    public required string DisplayName { get; init; }
    
    public string? FilterTypeName { get; init; }

    [JsonIgnore]
    public Type? FilterType
    {
        // Returns null when no name is set; otherwise tries Type.GetType, then scans the loaded
        // assemblies and returns the first match, or null if none has it.
        get => FilterTypeName == null
            ? null
            : Type.GetType(FilterTypeName)
              ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(FilterTypeName)).FirstOrDefault(t => t != null);
        init
        {
            if (value != null && !value.Is<IIndexFilter>())
            {
                throw new InvalidOperationException($"The filter type must implement the {nameof(IIndexFilter)} interface.");
            }

            // FullName without assembly name; the getter searches the loaded assemblies when
            // Type.GetType cannot resolve that name alone.
            FilterTypeName = value?.FullName;
        }
    }

    public override string ToString() => DisplayName;
}
