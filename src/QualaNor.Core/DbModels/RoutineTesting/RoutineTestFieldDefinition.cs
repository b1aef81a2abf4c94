/*
 * Links a routine test definition to one custom field definition, with a failing flag and a
 * collection of custom field values as failure conditions. Validate checks only the custom field
 * key, and ToString uses the custom field's name when that navigation is loaded, else the base
 * text.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Core.DbModels.RoutineTesting;

[JSViewModel]
public class RoutineTestFieldDefinition : DbEntity, IValidatableEntity
{
    public RoutineTestFieldDefinition()
    {
        // Starting with an empty list lets callers add conditions to a new instance without a null
        // check.
        this.FailureConditions = new List<CustomFieldValue>();
    }

    public Guid CustomFieldDefinitionId { get; set; }

    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.RoutineTestFieldDefinition_CustomFieldDefinition), typeof(LocalizedText))]
    public virtual CustomFieldDefinition CustomFieldDefinition { get; set; }

    [DisplayAttribute(nameof(LocalizedText.RoutineTestFieldDefinition_IsFailing), typeof(LocalizedText))]
    public bool IsFailing { get; set; }

    /// <summary>
    /// Not serialized to JSON, so the conditions must be loaded and sent some other way.
    /// </summary>
    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.RoutineTestFieldDefinition_FailureConditions), typeof(LocalizedText))]
    public virtual ICollection<CustomFieldValue> FailureConditions { get; set; }

    public Guid RoutineTestDefinitionId { get; set; }

    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.RoutineTestFieldDefinition_RoutineTestDefinition), typeof(LocalizedText))]
    public virtual RoutineTestDefinition RoutineTestDefinition { get; set; }

    public virtual void Validate()
    {
        // Guid.Empty is the default on a new instance, so an unset key fails here;
        // RoutineTestDefinitionId is not checked and passes even when empty.
        if (this.CustomFieldDefinitionId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.RoutineTestFieldDefinition_Exception_CustomFieldDefinitionRequired);
        }
    }

    public override string ToString()
    {
        return this.CustomFieldDefinition?.Name ?? base.ToString();
    }
}
