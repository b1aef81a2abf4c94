/*
 * Video widget view model holding a live feed's ID and the LiveFeed entity itself.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Models.DataGrid
{
    [JSViewModel]
    public class VideoViewModel : IWidgetViewModel
    {
        public Guid LiveFeedId { get; set; }

        public virtual LiveFeed LiveFeed { get; set; }
    }
}
