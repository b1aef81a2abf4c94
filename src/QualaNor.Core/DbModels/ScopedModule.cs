using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Modules;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a module assigned to a scope.
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("ScopedModules")]
[JSViewModel]
public class ScopedModule : ScopeManagedEntity
{
    /// <summary>
    /// Gets the name of the module.
    /// </summary>
    public string ModuleName => Module?.Name;

    /// <summary>
    /// Gets the display name of the module.
    /// </summary>
    public string ModuleDisplayName => Module?.DisplayName;

    /// <summary>
    /// Gets the version of the module.
    /// </summary>
    public string Version => Module?.Version?.ToString(3);

    /// <summary>
    /// Gets or sets the module associated with this instance.
    /// </summary>
    [JsonIgnore]
    public virtual Modules.Module Module { get; set; }

    /// <summary>
    /// Gets or sets the unique identifier for the module.
    /// </summary>
    public Guid ModuleId { get; set; }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString() => ModuleName ?? base.ToString();
}
