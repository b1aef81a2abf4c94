/*
 * Carries one asset of type TAsset with its related records (category, customer, facility, current
 * user, activity and zone, nuclides, parent source, tags, states) as plain settable properties. It
 * also holds three availability flags and an issue date. It has no logic and is abstract, so each
 * asset kind derives its own row type.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.SensorTypes;
using System;

namespace QualaNor.Mvc.Controllers.Abstractions
{
    public abstract class AssetIndexRowViewModel<TAsset>
        where TAsset : Asset
    {
        public TAsset Asset { get; set; }
        public AssetTypeCategory AssetTypeCategory { get; set; }
        public Customer Customer { get; set; }
        public Facility Facility { get; set; }
        public User CurrentUser { get; set; }
        public Activity CurrentActivity { get; set; }
        public Zone CurrentZone { get; set; }
        public Nuclide[] Nuclides { get; set; }
        public RadioactiveSource Parent { get; set; }
        public Tag[] Tags { get; set; }
        public AssetState[] States { get; set; }

        public bool HasCustomers { get; set; }
        public bool HasFacilities { get; set; }
        public bool HasAssetTypeCategories { get; set; }

        public DateTimeOffset? DateIssued { get; set; }

    }
}
