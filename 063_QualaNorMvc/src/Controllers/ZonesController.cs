using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using System;

#pragma warning disable 1591

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// One row of the zone list, carrying the related records alongside the zone.
    /// </summary>
    [JSViewModel]
    public class ZoneIndexRowViewModel
    {
        public Zone Zone { get; set; }
        public Zone Parent { get; set; }
        public Customer Customer { get; set; }
        public Facility Facility { get; set; }
    }

    [JSViewModel]
    public class ZoneSaveRequest
    {
        public Zone Zone { get; set; }

        /// <summary>
        /// Optional; null means no label printer template is sent with the zone.
        /// </summary>
        public Guid? LabelPrinterTemplateId { get; set; }
    }
}
