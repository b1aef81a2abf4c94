/*
 * Holds a set of menu items assigned to a user, a role or both, with validation that at least one
 * of the two owners is set.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Modules;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.DbModels;

[JSViewModel]
public class NavBarConfiguration : DbEntity, IValidatableEntity
{
    #region Initializers
    public NavBarConfiguration()
    {
        // Starts with an empty list so items can be added to a new configuration without a null
        // check.
        MenuItems = new List<MenuItem>();
    }
    #endregion

    #region Externally Supplied Properties
    [JsonIgnore]
    public virtual ICollection<MenuItem>? MenuItems { get; set; }
    #endregion

    #region Navigable Properties
    public Guid? UserId { get; set; }

    [JsonIgnore]
    public virtual User? User { get; set; }

    public Guid? RoleId { get; set; }

    [JsonIgnore]
    public virtual Role? Role { get; set; }
    #endregion

    #region IValidatableEntity Implementation
    public void Validate()
    {
        // Fails only when both IDs are missing; setting either one, or both, passes.
        if (!RoleId.HasValue){
            if (!UserId.HasValue){
                throw new ValidationException(LocalizedText.NavBarConfiguration_Exception_UserOrRoleRequired);
            }
        }
    }
    #endregion
}
