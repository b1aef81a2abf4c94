/*
 * Record types for issue and return entries; only the first five members carry localized display
 * names, while later members and aliases do not.
 */
using Sylenix.CS.Attributes;
using DisplayAttribute = Sylenix.CS.Attributes.DisplayAttribute;
using QualaNor.Core.DbModels.Resources;

namespace QualaNor.Core.DbModels
{
    public enum IssueReturnRecordType
    {
        [Display(nameof(LocalizedText.IssueReturnRecordType_Electronic), typeof(LocalizedText))]
        Electronic,

        [Display(nameof(LocalizedText.IssueReturnRecordType_Manual), typeof(LocalizedText))]
        Manual,

        [Display(nameof(LocalizedText.IssueReturnRecordType_Adjustment), typeof(LocalizedText))]
        Adjustment,

        [Display(nameof(LocalizedText.IssueReturnRecordType_ElectronicCheckIn), typeof(LocalizedText))]
        ElectronicCheckIn,

        [Display(nameof(LocalizedText.IssueReturnRecordType_ElectronicAlarmUpdate), typeof(LocalizedText))]
        ElectronicAlarmUpdate,

        /// <summary>
        /// Implicit numbering continues from ElectronicAlarmUpdate (4), so Warehouse is 5 and
        /// ManualRentalReturn is 16; inserting a member above here shifts every later value.
        /// </summary>
        Warehouse,
        Kiosk,
        IssueOnly,
        ReturnOnly,
        DoseReceived,
        IR_CATCH_UP,
        Issue,
        Bump,
        Active,
        Passive,
        ManualIssueReturn,
        ManualRentalReturn,

        /// <summary>
        /// Aliases share values: Standard is 0, Adjust and DoseAdjustment are 2, and IssuedOnly is
        /// 7.
        /// </summary>
        Standard = Electronic,
        Adjust = Adjustment,
        DoseAdjustment = Adjustment,
        AlarmUpdate = ElectronicAlarmUpdate,
        IssuedOnly = IssueOnly
    }
}
