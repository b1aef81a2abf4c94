using Sylenix.CS.Attributes;
using QualaNor.Mvc.Models.DataGrid;

namespace QualaNor.Modules.DataGrid.Models;

/// <summary>
/// Settings for an image widget: the uploaded photo it shows (Guid.Empty when none).
/// </summary>
[JSViewModel]
public class ImageViewModel : IWidgetViewModel
{
    public Guid PhotoId { get; set; }
}
