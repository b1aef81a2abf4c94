using System;

namespace BraviTra.Core.Net;

/// <summary>
/// Creation of an Issue
/// </summary>
public class NewIssueRequest
{
    /// <summary>
    /// All the listed assets are issued in one request, and the optional ids may be left null.
    /// </summary>
    public Guid[] AssetIds { get; set; }
    public Guid? ActivityId { get; set; }
    public Guid? ZoneId { get; set; }
    public Guid? UserId { get; set; }
}
