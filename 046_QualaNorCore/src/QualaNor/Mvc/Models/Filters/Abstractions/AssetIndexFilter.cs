using System;
using System.Linq.Expressions;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Models.Filters.Abstractions
{
    /// <summary>
    /// Each criterion left null or unset is meant not to narrow the search. Single-value and array
    /// versions exist side by side for type, zone, issue activity and user.
    /// </summary>
    public abstract class AssetIndexFilter<TAsset> : ScopeManagedEntityFilter<TAsset>, ISearchFilter where TAsset : Asset
    {
        public Guid? TagId { get; set; }
        public Guid? StateId { get; set; }
        public string SearchTerm { get; set; }
        public string SerialNo { get; set; }
        public string UniqueCode { get; set; }
        public Guid? AssetTypeId { get; set; }
        public Guid[] AssetTypeIds { get; set; }
        public bool? IsTelemetrySupported { get; set; }
        public Guid? AssetTypeCategoryId { get; set; }
        /// <summary>
        /// This is a plain bool, so it is false unless a value is given.
        /// </summary>
        public bool IncludeDeletedAssetTypes { get; set; }
        public bool? IsEnabled { get; set; }
        public bool? IsIssued { get; set; }
        public bool? IsProbe { get; set; }
        public bool? IsGroupedIssueAsset { get; set; }
        public bool? IsCalibrationDependant { get; set; } 
        public ProbeRequirement? ProbeRequirement { get; set; }
        public Guid? ProbeId { get; set; }
        public Guid? CurrentZoneId { get; set; }
        public Guid[] CurrentZoneIds { get; set; }
        public bool? IsOffsite { get; set; }
        public Guid? CurrentIssueReturnActivityId { get; set; }
        public Guid[] CurrentIssueReturnActivityIds { get; set; }
        public Guid? CurrentUserId { get; set; }
        public Guid[] CurrentUserIds { get; set; }
        /// <summary>
        /// A null value applies no due-date limit.
        /// </summary>
        public DateTime? CalibrationDueBeforeDate { get; set; }
        public bool? IsAvailableForUse { get; set; }
        public Guid? BatchMoveRecordId { get; set; }
    }
}
