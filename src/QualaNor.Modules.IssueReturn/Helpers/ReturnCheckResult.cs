/*
 * Data holder for a check result: optional asset id, check type and display names, plus a
 * non-nullable failure message.
 */
using System;

using Sylenix.CS.Attributes;

namespace QualaNor.Modules.IssueReturn.Helpers;

[JSViewModel]
public class ReturnCheckResult
{
	public Guid? AssetId { get; set; }

	public string? ReturnCheckTypeName { get; set; }

	public string? ReturnCheckDisplayName { get; set; }

	public string FailureMessage { get; set; }
}
