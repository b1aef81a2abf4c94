/*
 * View setting tied to the dashboard URL. It holds the ID of the selected zone.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.ViewSettings;

[JSViewModel]
[ViewSetting(Url = "#//Dashboard/Index")]
public class DashboardViewSettings : ViewSetting
{
    public Guid? SelectedZoneId { get; set; }
}
