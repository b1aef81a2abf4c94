using System;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents an extension to the working life of a radioactive source,
/// associated with a specific routine test definition.
/// </summary>
[JSViewModel, Display("RadioactiveSourceWorkingLifeExtension"), CollectionDisplay("RadioactiveSourceWorkingLifeExtensions")]
public class RadioactiveSourceWorkingLifeExtension : DbEntity,
    IValidatableEntity
{
    /// <summary>
    /// Gets or sets the identifier of the associated radioactive source.
    /// </summary>
    public Guid RadioactiveSourceId { get; set; }

    /// <summary>
    /// Gets or sets the radioactive source to which this working life extension applies.
    /// </summary>
    [JsonIgnore]
    [Display("RadioactiveSourceWorkingLifeExtension_RadioactiveSource")]
    public virtual RadioactiveSource RadioactiveSource { get; set; }

    /// <summary>
    /// Gets or sets the identifier of the routine test definition that triggered this extension.
    /// </summary>
    public Guid RoutineTestDefinitionId { get; set; }

    /// <summary>
    /// Gets or sets the routine test definition that triggered this working life extension.
    /// </summary>
    [JsonIgnore]
    [Display("RadioactiveSourceWorkingLifeExtension_RoutineTestDefinition")]
    public virtual RoutineTestDefinition RoutineTestDefinition { get; set; }

    /// <summary>
    /// Gets or sets the duration of the extension, defined by a year and/or month offset.
    /// </summary>
    [Display("RadioactiveSourceWorkingLifeExtension_Duration")]
    public DateTimeInterval Duration { get; set; }

    /// <summary>
    /// Gets or sets the associated working life extension measurement interval.
    /// This is the time between demands for repeating the measurement.
    /// </summary>
    [Display("RadioactiveSourceWorkingLifeExtension_Interval")]
    public DateTimeInterval Interval { get; set; }

    /// <summary>
    /// Gets or sets the start date of the extension period.
    /// </summary>
    [Display("RadioactiveSourceWorkingLifeExtension_StartDate")]
    public DateTimeOffset StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date of the extension period.
    /// </summary>
    [Display("RadioactiveSourceWorkingLifeExtension_EndDate")]
    public DateTimeOffset EndDate { get; set; }

    /// <summary>
    /// Gets a value indicating whether this record is the latest working life extension for the associated radioactive source.
    /// It is determined by comparing the start date with the maximum start date of all working life extensions for the same source.
    /// </summary>
    public bool IsLatestWorkingLifeExtension => isLatestWorkingLifeExtensionExpression.Evaluate(this);

    /// <summary>
    /// The expression is registered as the translation of IsLatestWorkingLifeExtension, so the
    /// property body and a query over it share one rule. It is false when RadioactiveSource is not
    /// loaded, even if this record is the latest. Two extensions of one source with the same latest
    /// StartDate are both reported as latest. Evaluating it in memory needs WorkingLifeExtensions
    /// loaded and non-empty for Max to run.
    /// </summary>
    static readonly CompiledExpression<RadioactiveSourceWorkingLifeExtension, bool> isLatestWorkingLifeExtensionExpression = DefaultTranslationOf<RadioactiveSourceWorkingLifeExtension>
        .Property(m => m.IsLatestWorkingLifeExtension)
        .Is(workingLifeExtension => workingLifeExtension.RadioactiveSource != null
            && workingLifeExtension.RadioactiveSource.WorkingLifeExtensions.Max(m => m.StartDate) == workingLifeExtension.StartDate);

    /// <summary>
    /// Returns a string representation of this record.
    /// </summary>
    /// <returns>A string containing the extension duration.</returns>
    public override string ToString() => $"Working Life Extension: {Duration}";

    /// <summary>
    /// Validates the current instance to ensure all required properties are set and logically consistent.
    /// </summary>
    /// <exception cref="ValidationException">
    /// Thrown if validation fails for required fields such as <see cref="RadioactiveSourceId"/>,
    /// <see cref="RoutineTestDefinitionId"/>, or if the interval is not valid.
    /// </exception>
    public void Validate()
    {
        // Guid.Empty marks an identifier that was never assigned, so both foreign keys are
        // rejected before anything else is checked.
        if (RadioactiveSourceId == Guid.Empty)
            throw new ValidationException(string.Format(LocalizedText.RadioactiveSourceWorkingLifeExtension_Exception_RadioactiveSourceIdRequired));

        // This check runs only after the source identifier passes, so a record missing both
        // reports only the source.
        if (RoutineTestDefinitionId == Guid.Empty)
            throw new ValidationException(string.Format(LocalizedText.RadioactiveSourceWorkingLifeExtension_Exception_RoutineTestDefinitionIdRequired));

        // Validate Duration - required field
        if (Duration == null)
            throw new ValidationException(string.Format(LocalizedText.RadioactiveSourceWorkingLifeExtension_Exception_DurationRequired));

        // Validate Interval - required field
        if (Interval == null)
            throw new ValidationException(string.Format(LocalizedText.RadioactiveSourceWorkingLifeExtension_Exception_IntervalRequired));

        // Validate that the Interval is not greater than the Duration.
        if (Interval.ToTimeSpan() > Duration.ToTimeSpan())
            throw new ValidationException(string.Format(LocalizedText.RadioactiveSourceWorkingLifeExtension_Exception_IntervalGreaterThanDuration));
    }
}
