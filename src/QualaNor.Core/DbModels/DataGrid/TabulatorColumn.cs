/*
 * Describes one grid column by its field name, its display order and whether it is shown.
 */
using Sylenix.CS.Attributes;
using System.Text.Json.Serialization;

namespace QualaNor.Core.DbModels.DataGrid
{
    [JSViewModel]
    public class TabulatorColumn
    {
        #region Public Properties

        public string Field { get; set; }
        public int Order { get; set; }
        public bool IsEnabled { get; set; }
        #endregion Public Properties
    }
}
