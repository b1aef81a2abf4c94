/*
 * View setting stored for the issue-return team page. It holds alarm and chart display toggles, a
 * hide-on-idle option and a selected zone.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.ViewSettings;

[JSViewModel]
[ViewSetting(Url = "#/IssueReturn/Team/Index")]
public class IssueReturnTeamViewSettings : ViewSetting
{
    /// <summary>
    /// New instances start with audible alarm, flash on alarm and the max-value marker on. Log
    /// scale, value display and hide-on-idle start off.
    /// </summary>
    public IssueReturnTeamViewSettings()
    {
        IsAudibleAlarmEnabled = true;
        IsFlashOnAlarmEnabled = true;
        IsLogScaleEnabled = false;
        IsValueVisible = false;
        IsMaxValueMarkerVisible = true;
        IsHideOnIdleEnabled = false;
    }
    
    public bool IsAudibleAlarmEnabled { get; set; }
    public bool IsFlashOnAlarmEnabled { get; set; }
    public bool IsLogScaleEnabled { get; set; }
    public bool IsValueVisible { get; set; }
    public bool IsMaxValueMarkerVisible { get; set; }
    public bool IsHideOnIdleEnabled { get; set; }
    public Guid? SelectedZoneId { get; set; }
}
