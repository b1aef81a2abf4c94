/*
 * Enumerations for theme, terminal mode, issue/return mode, connection mode and export period. A
 * member carrying a Display attribute names a LocalizedText resource, and its label comes from
 * that resource. Members are numbered from 0 in declaration order, so inserting or reordering
 * members changes any integer already stored for them.
 */
using Sylenix.CS.Attributes;
using BraviTra.Core.Resources;
using QualaNor.SensorTypes;

namespace BraviTra.Core;

public enum Theme
{
    Default,
    MITETIA,
}

public enum TerminalMode
{
    [Display(nameof(LocalizedText.TerminalMode_IssueReturn), typeof(LocalizedText))]
    IssueReturn,

    [Display(nameof(LocalizedText.TerminalMode_Transfer), typeof(LocalizedText))]
    Transfer,

    [Display(nameof(LocalizedText.TerminalMode_ClearDose), typeof(LocalizedText))]
    ClearDose,

    [Display(nameof(LocalizedText.TerminalMode_DoseCheckIn), typeof(LocalizedText))]
    DoseCheckIn,

    [Display(nameof(LocalizedText.TerminalMode_AlarmUpdate), typeof(LocalizedText))]
    AlarmUpdate,
}

public enum IssueReturnMode
{
    [Display(nameof(LocalizedText.IssueReturnMode_Auto), typeof(LocalizedText))]
    Auto,

    [Display(nameof(LocalizedText.IssueReturnMode_IssueOnly), typeof(LocalizedText))]
    IssueOnly,

    [Display(nameof(LocalizedText.IssueReturnMode_ReturnOnly), typeof(LocalizedText))]
    ReturnOnly,

    [Display(nameof(LocalizedText.IssueReturnMode_TaskTransfer), typeof(LocalizedText))]
    TaskTransfer,

    /// <summary>
    /// This member and the one after it have no Display attribute, unlike the members above them.
    /// </summary>
    RapidCheckin,

    IssueReturnOnIssue,
}

public enum ConnectionMode
{
    [Display(nameof(LocalizedText.ConnectionMode_Direct), typeof(LocalizedText))]
    Direct,

    [Display(nameof(LocalizedText.ConnectionMode_SelfHost), typeof(LocalizedText))]
    SelfHost,

    [Display(nameof(LocalizedText.ConnectionMode_OfflineSync), typeof(LocalizedText))]
    OfflineSync,
}

public enum ExportPeriod
{
    [Display(nameof(LocalizedText.ExportPeriod_Today), typeof(LocalizedText))]
    Today,

    [Display(nameof(LocalizedText.ExportPeriod_LastWeek), typeof(LocalizedText))]
    LastWeek,

    [Display(nameof(LocalizedText.ExportPeriod_LastMonth), typeof(LocalizedText))]
    LastMonth,
}
