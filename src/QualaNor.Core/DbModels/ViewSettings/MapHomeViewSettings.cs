/*
 * View setting stored for the map home page. It holds display toggles and the selected map and
 * zone.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.ViewSettings;

[JSViewModel]
[ViewSetting(Url = "#/Map/Home/Index")]
public class MapHomeViewSettings : ViewSetting
{
    /// <summary>
    /// New instances start with auto-zoom, data history, reference points and events all switched
    /// on.
    /// </summary>
    public MapHomeViewSettings()
    {
        IsAutoZoomEnabled = true;
        IsDataHistoryVisible = true;
        AreReferencePointsVisible = true;
        AreEventsVisible = true;
    }
    
    public bool IsAutoZoomEnabled { get; set; }
    public bool IsDataHistoryVisible { get; set; }
    public bool AreReferencePointsVisible { get; set; }
    public bool AreEventsVisible { get; set; }
    public string? SelectedMapId { get; set; }
    public Guid? SelectedZoneId { get; set; }
}
