using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using System;
using Display = Sylenix.CS.Attributes.DisplayAttribute;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents the result of a specific measurement within a response received from the RadResponder web service.
/// </summary>
[JSViewModel]
public class RadResponderResult : DbEntity
{
    /// <summary>
    /// Gets or sets the new ID associated with individual measurements.
    /// </summary>
    public int NewId { get; set; }

    /// <summary>
    /// Gets or sets the associated record ID.
    /// </summary>
    public Guid? RecordId { get; set; }

    /// <summary>
    /// Gets or sets the ID of the associated response.
    /// </summary>
    public Guid ResponseId { get; set; }

    /// <summary>
    /// Gets or sets the response associated with this result.
    /// </summary>
    [JsonIgnore]
    public virtual RadResponderResponse Response { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the operation was successful.
    /// </summary>
    public bool Successful { get; set; }

    /// <summary>
    /// Gets or sets the error message if the operation failed.
    /// </summary>
    public string ErrorMessage { get; set; }

    /// <summary>
    /// Gets or sets the elapsed time of the operation in milliseconds.
    /// </summary>
    public int? ElapsedMilliseconds { get; set; }
}
