using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using Val = Sylenix.Observable.Validation;
using QualaNor.Core.Extensions;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a role in the system.
/// </summary>
[JSViewModel, Display("Role", typeof(LocalizedText)), CollectionDisplay("Roles", typeof(LocalizedText))]
public class Role : DbEntity,
    IValidatableEntity
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Role"/> class.
    /// </summary>
    public Role()
    {
        // All three collections start empty so Update and callers can enumerate and change them
        // without null checks.
        Users = new List<User>();
        AccessTokens = new List<AccessToken>();
        Capabilities = new List<Capability>();
    }

    /// <summary>
    /// Gets or sets the name of the role.
    /// </summary>
    [Display("Role_Name", typeof(LocalizedText))]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the description of the role.
    /// </summary>
    [Display("Role_Description", typeof(LocalizedText))]
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this role is a fixed role. 
    /// Fixed roles cannot be changed.
    /// </summary>
    [Display("Role_IsFixed", typeof(LocalizedText))]
    public bool IsFixed { get; set; }

    /// <summary>
    /// Gets or sets the collection of users associated with this role.
    /// </summary>
    [JsonIgnore]
    [Display("Role_Users", typeof(LocalizedText))]
    public virtual ICollection<User> Users { get; set; }

    /// <summary>
    /// Gets or sets the collection of access tokens associated with this role.
    /// </summary>
    [JsonIgnore]
    [Display("Role_AccessTokens", typeof(LocalizedText))]
    public virtual ICollection<AccessToken> AccessTokens { get; set; }

    /// <summary>
    /// Gets or sets the collection of capabilities associated with this role.
    /// </summary>
    [JsonIgnore]
    [Display("Role_Capabilities", typeof(LocalizedText))]
    public virtual ICollection<Capability> Capabilities { get; set; }

    #region Overrides

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
        // A role with no name returns null here.
        return Name;
    }

    #endregion

    #region Update

    /// <summary>
    /// Updates the current instance with values from the specified role.
    /// </summary>
    /// <param name="role">The role containing the updated values. Cannot be null.</param>
    /// <exception cref="ArgumentNullException">Thrown when the role parameter is null.</exception>
    public void Update(Role role)
    {
        if (role is null)
            throw new ArgumentNullException(nameof(role));

        // IsFixed, Users and AccessTokens are not copied; only the name, the description and the
        // capability set change.
        Name = role.Name;
        Description = role.Description;

        // Remove old capabilities
        foreach (var capability in Capabilities.ExceptBy(role.Capabilities, m => m.Name).ToArray())
            Capabilities.Remove(capability);

        // Add new capabilities
        foreach (var capability in role.Capabilities.ExceptBy(Capabilities, m => m.Name).ToArray())
            Capabilities.Add(capability);
    }

    #endregion

    #region Validation

    /// <summary>
    /// Validates the current instance to ensure that all required properties are set and contain valid values.
    /// </summary>
    /// <exception cref="ValidationException">Thrown if the entity fails validation, such as when required properties
    /// are missing or invalid.</exception>
    public void Validate()
    {
        // IsNullOrWhiteSpace rejects null, empty and space-only names.
        if (string.IsNullOrWhiteSpace(Name))
            throw new ValidationException(LocalizedText.Role_Exception_NameRequired);
    }

    #endregion
}
