using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using QualaNor.Authentication;
using QualaNor.Core.Authentication.Capabilities.Utils;
using QualaNor.Core.DbModels;
using QualaNor.Observable.Models;

namespace QualaNor.Core.Authentication.Capabilities.Abstractions;

/// <summary>
/// Root of all capabilities: a named set of action and view permissions that roles hold. Stored in
/// the Capabilities table (one row per capability type, matched by Name = the type's full name).
/// </summary>
public abstract class Capability : DbEntity, ICapability
{
    /// <summary>
    /// Subclasses add their permissions to this builder in their constructor.
    /// </summary>
    protected readonly PermissionsBuilder permissionsBuilder = new();

    protected Capability()
    {
        // Every capability sets its own fixed ID; Validate refuses one that did not.
        ID = Guid.Empty;
        Name = GetType().FullName;
    }

    public string Name { get; set; }

    public abstract string DisplayName { get; }

    public abstract string Description { get; }

    [NotMapped, JsonIgnore]
    public IEnumerable<IResourcePermission> Permissions => permissionsBuilder.Permissions;

    [JsonIgnore]
    public virtual ICollection<Role> Roles { get; set; } = new List<Role>();

    protected PermissionsBuilder PermissionsBuilder => permissionsBuilder;

    protected PermissionsBuilder AddActionPermission<TController>(string methodName) where TController : Controller
        => permissionsBuilder.AddActionPermission<TController>(methodName);

    /// <summary>
    /// Throws when the capability has no fixed ID or no name, as it could then not be stored or linked to roles.
    /// </summary>
    public void Validate()
    {
        if (ID == Guid.Empty)
            throw new InvalidOperationException($"Capability '{GetType().FullName}' does not set its ID.");
        if (string.IsNullOrEmpty(Name))
            throw new InvalidOperationException($"Capability '{GetType().FullName}' has no name.");
    }
}
