/*
 * Holds the position, size, opacity and background color of one widget on a grid layer, along with
 * a view model attached at runtime.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Mvc.Models.DataGrid;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace QualaNor.Core.DbModels.DataGrid
{
    [JSViewModel]
    public class WidgetConfiguration
    {
        #region Public Properties

        public string ID { get; set; }
        public string Name { get; set; }
        public int Opacity { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public bool AutoPosition { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string BackgroundColorRgba { get; set; }
        /// <summary>
        /// Excluded from the database mapping, so the view model is not persisted with the other
        /// settings.
        /// </summary>
        [NotMapped]
        public IWidgetViewModel ViewModel { get; set; }
        #endregion Public Properties
    }
}
