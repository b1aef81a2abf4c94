/*
 * Stores one entered value of a routine test by joining a test result, the field definition being
 * answered and the custom field value that holds the data, each as a key plus a JSON-ignored
 * navigation. Validate requires the first two keys to be non-empty.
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
public class RoutineTestFieldValue : DbEntity, IValidatableEntity
{
    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.RoutineTestFieldValue_RoutineTestFieldDefinition), typeof(LocalizedText))]
    public virtual RoutineTestFieldDefinition RoutineTestFieldDefinition { get; set; }

    public Guid RoutineTestFieldDefinitionId { get; set; }

    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.RoutineTestFieldValue_RoutineTestResult), typeof(LocalizedText))]
    public virtual RoutineTestResult RoutineTestResult { get; set; }

    public Guid RoutineTestResultId { get; set; }

    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.RoutineTestFieldValue_CustomFieldValue), typeof(LocalizedText))]
    public virtual CustomFieldValue CustomFieldValue { get; set; }

    /// <summary>
    /// Validate does not check this key, so Guid.Empty passes.
    /// </summary>
    public Guid CustomFieldValueId { get; set; }

    public virtual void Validate()
    {
        // Checks stop at the first failure, so a value missing both keys reports only the field
        // definition error.
        if (this.RoutineTestFieldDefinitionId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.RoutineTestFieldValue_Exception_RoutineTestFieldDefinitionRequired);
        }

        if (this.RoutineTestResultId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.RoutineTestFieldValue_Exception_RoutineTestResultRequired);
        }
    }
}
