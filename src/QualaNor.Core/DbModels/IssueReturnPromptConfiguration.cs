/*
 * Combinable flags for issue and return, with the enum itself carrying the MoveType display key.
 */
using Sylenix.CS.Attributes;

using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

[Display("MoveType", typeof(LocalizedText))]
[System.Flags]
public enum IssueReturnPromptConfiguration
{
    None = 0,

    [Display("IssueReturnPromptConfiguration_Issue", typeof(LocalizedText))]
    Issue = 1,

    [Display("IssueReturnPromptConfiguration_Return", typeof(LocalizedText))]
    Return = 2,

    /// <summary>
    /// Both equals 3, the union of Issue 1 and Return 2.
    /// </summary>
    Both = Issue | Return
}
