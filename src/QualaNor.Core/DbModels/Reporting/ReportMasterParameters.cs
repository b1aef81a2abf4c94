/*
 * Holds a report's presentation settings (a logo URL, two theme colours and a time zone) as an EF
 * Core owned type, so they are mapped as part of the entity that owns them.
 */
using System;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.Reporting
{
    [JSViewModel]
    [Owned]
    public class ReportMasterParameters
    {
        public ReportMasterParameters()
        {
            // Every new instance gets its own ID, and values loaded from the database replace it
            // through the setter.
            ID = Guid.NewGuid();
        }

        public Guid ID { get; set; }
        public string ReportLogoUrl { get; set; }
        public string ThemeBackgroundColour { get; set; }
        public string ThemeForegroundColour { get; set; }
        public string TimeZone { get; set; }
    }
}
