using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a location that is considered a reference point for simulations.
/// </summary>
public abstract class ReferencePoint : ScopeManagedEntity,
    IValidatableEntity
{
    #region ReferencePoint

    /// <summary>
    /// Gets or sets the name of the reference point.
    /// </summary>
    [Display("ReferencePoint_Name", typeof(LocalizedText))]
    public string Name { get; set; }

    /// <summary>
    /// Validates the current instance to ensure that all required properties are set and contain valid values.
    /// </summary>
    /// <remarks>Override this method in a derived class to implement custom entity-level validation logic.</remarks>
    /// <exception cref="ValidationException">Thrown if the entity fails validation, such as when required properties
    /// are missing or invalid.</exception>
    public virtual void Validate()
    {
        // IsNullOrWhiteSpace rejects a null name, an empty one and one made only of spaces.
        // Derived classes that override Validate must call this base version to keep the rule.
        if (string.IsNullOrWhiteSpace(Name))
            throw new ValidationException(LocalizedText.ReferencePoint_Exception_NameRequired);
    }

    #endregion
}
