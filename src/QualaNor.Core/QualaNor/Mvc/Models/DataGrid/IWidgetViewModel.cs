namespace QualaNor.Mvc.Models.DataGrid;

/// <summary>
/// Marks the view model a data grid widget shows (gauge, table, video, image...).
/// </summary>
public interface IWidgetViewModel
{
}
