/*
 * A stored grid layer that belongs to a data grid configuration through DataGridConfigurationID
 * and carries its stacking order and widgets.
 */
using Sylenix.CS.Attributes;
using QualaNor.Observable.Models;
using QualaNor.Mvc.Models.DataGrid;
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels.DataGrid
{
    [JSViewModel]
    public class GridLayer : DbEntity
    {
        #region Public Properties

        public Guid DataGridConfigurationID{ get; set; }
        public string HTMLID { get; set; }
        public int ZIndex { get; set; }
        /// <summary>
        /// Excluded from the database mapping, so this value exists only on the object in memory.
        /// </summary>
        [NotMapped]
        public int GridResolution { get; set; }
        public virtual WidgetConfiguration[] Widgets { get; set; }
        #endregion Public Properties
    }
}
