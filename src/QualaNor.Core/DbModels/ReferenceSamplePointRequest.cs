using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a simulation sample point request located at a reference point.
/// </summary>
[JSViewModel, Display("ReferenceSamplePointRequest", typeof(LocalizedText)), CollectionDisplay("ReferenceSamplePointRequests", typeof(LocalizedText))]
public class ReferenceSamplePointRequest : SamplePointRequest
{
    /// <summary>
    /// Gets the reference point associated with this simulation sample request.
    /// </summary>
    [JsonIgnore]
    [Display("ReferenceSamplePointRequest_ReferencePoint", typeof(LocalizedText))]
    public virtual ReferencePoint ReferencePoint { get; set; }

    /// <summary>
    /// Gets or sets the identifier of the reference point associated with this simulation sample request.
    /// </summary>
    public Guid ReferencePointId { get; set; }

    /// <summary>
    /// Validates the current state of the object to ensure that all required properties are set.
    /// </summary>
    /// <remarks>Override this method in a derived class to implement custom validation logic. Validation is
    /// typically performed before persisting changes or performing critical operations to ensure data integrity.</remarks>
    /// <exception cref="ValidationException">Thrown if a required property is not set or is invalid.</exception>
    public override void Validate()
    {
        // The base checks run first, so an error from SamplePointRequest is reported before a
        // missing reference point.
        base.Validate();

        // Only the identifier is checked, not the ReferencePoint navigation, so a request whose
        // ReferencePointId is set passes even when the navigation is not loaded.
        if (ReferencePointId == Guid.Empty)
            throw new ValidationException(LocalizedText.SamplePointRequest_Exception_ReferencePointRequired);
    }
}
