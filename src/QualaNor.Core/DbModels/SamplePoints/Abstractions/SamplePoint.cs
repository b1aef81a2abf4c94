/*
 * Abstract base for sample points: each records a user, a timestamp, a sensor, an optional
 * reference point, a status with a reason for faults, and a collection of measurement links.
 * Subclasses add position data and may override Validate, calling this version first as
 * GpsSamplePoint does.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Sylenix.Serialization.Converters;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.SamplePoints.Abstractions;

[JSViewModel]
public abstract class SamplePoint : ScopeManagedEntity, IValidatableEntity
{
    /// <summary>
    /// Required: Validate rejects Guid.Empty.
    /// </summary>
    public Guid UserId { get; set; }

    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.SamplePoint_User), typeof(LocalizedText))]
    public virtual User User { get; set; }

    [DisplayAttribute(nameof(LocalizedText.SamplePoint_Timestamp), typeof(LocalizedText))]
    public DateTimeOffset Timestamp { get; set; }

    /// <summary>
    /// Optional; Validate does not check it.
    /// </summary>
    public Guid? ReferencePointId { get; set; }

    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.SamplePoint_ReferencePoint), typeof(LocalizedText))]
    public virtual ReferencePoint? ReferencePoint { get; set; }

    public Guid SensorId { get; set; }

    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.SamplePoint_Sensor), typeof(LocalizedText))]
    public virtual Sensor Sensor { get; set; }

    [DisplayAttribute(nameof(LocalizedText.SamplePoint_Status), typeof(LocalizedText))]
    public SamplePointStatus Status { get; set; }

    /// <summary>
    /// Must be non-blank only when Status is Faulted; any other status accepts any value, null
    /// included.
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SamplePoint_FaultedReason), typeof(LocalizedText))]
    public string? FaultedReason { get; set; }

    /// <summary>
    /// No initializer, so on a new instance this stays null until assigned.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<SamplePointMeasurement> MeasurementReferences { get; set; }

    /// <summary>
    /// Checks run as user, sensor, then faulted reason, and the first failure throws. For example
    /// Status Faulted with FaultedReason "  " fails, because whitespace counts as blank.
    /// </summary>
    public virtual void Validate()
    {
        if (this.UserId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.SamplePoint_Exception_UserRequired);
        }

        if (this.SensorId == Guid.Empty)
        {
            throw new ValidationException(LocalizedText.SamplePoint_Exception_SensorRequired);
        }

        if (this.Status == SamplePointStatus.Faulted && string.IsNullOrWhiteSpace(this.FaultedReason))
        {
            throw new ValidationException(LocalizedText.SamplePoint_Exception_FaultedReasonRequired);
        }
    }
}
