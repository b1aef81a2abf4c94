/*
 * Ties a routine test definition to an optional service definition through a nullable key and a
 * navigation property.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Core.DbModels.RoutineTesting;

[JSViewModel]
[DisplayAttribute(nameof(LocalizedText.MaintenanceDefinition), typeof(LocalizedText))]
[CollectionDisplayAttribute(nameof(LocalizedText.MaintenanceDefinitions), typeof(LocalizedText))]
public class MaintenanceDefinition : RoutineTestDefinition
{
    public Guid? ServiceDefinitionId { get; set; }

    /// <summary>
    /// Left out of JSON output, so clients see only ServiceDefinitionId.
    /// </summary>
    [JsonIgnore]
    public virtual ServiceDefinition ServiceDefinition { get; set; }
}
