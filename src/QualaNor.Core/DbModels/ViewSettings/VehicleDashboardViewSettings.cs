/*
 * View setting tied to the vehicle dashboard URL. It holds the ID of the selected map, kept as a
 * string.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.ViewSettings;

[JSViewModel]
[ViewSetting(Url = "#/Survey.VehicleDashboard/Home/Index")]
public class VehicleDashboardViewSettings : ViewSetting
{
	public string? SelectedMapId { get; set; }
}
