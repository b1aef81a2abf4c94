using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Core.DbModels.RoutineTesting;

/// <summary>
/// A routine test definition that holds a collection of maintenance definitions.
/// </summary>
[JSViewModel]
[DisplayAttribute(nameof(LocalizedText.ServiceDefinition), typeof(LocalizedText))]
[CollectionDisplayAttribute(nameof(LocalizedText.ServiceDefinitions), typeof(LocalizedText))]
public class ServiceDefinition : RoutineTestDefinition
{
    public ServiceDefinition()
    {
        // An empty list from the start spares callers a null check when adding to a new service.
        this.MaintenanceDefinitions = new List<MaintenanceDefinition>();
    }

    /// <summary>
    /// Left out of JSON output.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<MaintenanceDefinition> MaintenanceDefinitions { get; set; }
}
