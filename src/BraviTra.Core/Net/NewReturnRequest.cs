/*
 * Holds a return request: a reason, an optional alternate zone, the records being returned, and
 * return check results listed as omissions, each with an optional asset id.
 */
using BraviTra.Core.ViewModels.Server;
using System;
using System.Collections.Generic;

namespace BraviTra.Core.Net;

public class NewReturnRequest
{
    public string Reason { get; set; }
    public Guid? AlternateZoneId { get; set; }
    public IssueReturnRecord[] Records { get; set; }
    public IReadOnlyCollection<ReturnCheckResult> Omissions { get; set; }
}

public class ReturnCheckResult
{
    public Guid? AssetId { get; set; }
    public string ReturnCheckTypeName { get; set; }
    public string ReturnCheckDisplayName { get; set; }
    public string FailureMessage { get; set; }
}
