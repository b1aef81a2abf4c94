/*
 * Holds an asset with the records shown next to it: a probe, a linked asset, customer, facility,
 * user, zone, nuclides, parent source and its working-life extensions. It also has a nullable
 * leak-test expiry date and a test-schedule flag. All are plain settable properties with no logic.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using System;

namespace QualaNor.Mvc.Controllers.Abstractions
{
    [JSViewModel]
    public class AssetOverviewViewModel
    {
        public Asset Asset { get; set; }
        public Asset Probe { get; set; }
        public Asset LinkedAsset { get; set; }
        public Customer Customer { get; set; }
        public Facility Facility { get; set; }
        public User CurrentUser { get; set; }
        public Zone CurrentZone { get; set; }
        public Nuclide[] Nuclides { get; set; }
        public RadioactiveSource Parent { get; set; }
        public RadioactiveSourceWorkingLifeExtension[] WorkingLifeExtensions { get; set; }
        public DateTimeOffset? LeakTestExpiryDate { get; set; }
        public bool HasTestSchedule { get; set; }
    }
}
