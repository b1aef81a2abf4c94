/*
 * Saves which data grid configuration is selected as a view setting linked to the data grid page
 * URL, marked for a JS view model.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.ViewSettings
{
    [JSViewModel]
    [ViewSetting(Url = "#/DataGrid/Home/Index")]
    public class DataGridViewSettings : ViewSetting
    {
        public Guid? SelectedDataGridConfigurationId { get; set; }
    }
}
