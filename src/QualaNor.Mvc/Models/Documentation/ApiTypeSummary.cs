/*
 * Takes a type's reflected name, full name, single display name and collection display name once
 * at construction, and holds them as read-only values.
 */
using Sylenix;
using Sylenix.CS.Attributes;

namespace QualaNor.Mvc.Models.Documentation;

[JSViewModel]
public class ApiTypeSummary(Type type)
{
    public string Name { get; } = type.Name;
    public string FullName { get; } = type.FullName!;
    public string DisplayName { get; } = type.GetDisplayName();

    public string CollectionDisplayName { get; } = type.GetCollectionDisplayName();
}
