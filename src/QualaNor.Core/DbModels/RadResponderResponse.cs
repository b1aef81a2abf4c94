using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using Display = Sylenix.CS.Attributes.DisplayAttribute;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents the response received from the RadResponder web service after enqueuing a radioactive source.
/// </summary>
[JSViewModel]
public class RadResponderResponse : DbEntity
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RadResponderResponse"/> class.
    /// </summary>
    public RadResponderResponse()
    {
        // Results starts as an empty list so code can add to it on a new response without a null
        // check; a response with no results keeps the empty list.
        Results = new List<RadResponderResult>();
    }

    /// <summary>
    /// Gets or sets the associated record ID.
    /// </summary>
    public Guid? RecordId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the operation was successful.
    /// </summary>
    public bool Successful { get; set; }

    /// <summary>
    /// Gets or sets the error message if the operation failed.
    /// </summary>
    public string ErrorMessage { get; set; }

    /// <summary>
    /// Gets or sets the collection of results, each corresponding to a successful creation of an radioactive source or a measurement report.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<RadResponderResult> Results { get; set; }
}
