/*
 * Turns the optional criteria of an asset index request into a list of predicate expressions over
 * assets, placed after those built by ScopeManagedEntityFilter. A criterion left null adds
 * nothing. Deleted asset types work the other way: they are excluded unless
 * IncludeDeletedAssetTypes is true. Subclasses call this method through base and append their own
 * expressions to the returned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Models.Filters.Abstractions
{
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
        public DateTime? CalibrationDueBeforeDate { get; set; }
        public bool? IsAvailableForUse { get; set; }
        public Guid? BatchMoveRecordId { get; set; }

        /// <summary>
        /// Every criterion that is set adds one condition and all must hold. Each word of the search
        /// term must appear, ignoring case, in the serial number, the name or the unique code; the
        /// zone, off-site and calibration due date criteria read the asset's own rules for them.
        /// IsAvailableForUse adds no condition.
        /// </summary>
        protected override IEnumerable<Expression<Func<TAsset, bool>>> BuildExpression()
        {
            // The base expressions come first, and ToList gives a list that can take the
            // conditions added below.
            var result = base.BuildExpression().ToList();

            // Splitting on spaces and dropping empty entries makes "pump  a1" give two words,
            // "PUMP" and "A1", so two separate conditions are added. Doubled spaces produce no
            // empty word.
            if (!string.IsNullOrEmpty(SearchTerm))
                foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
                    result.Add(m => (m.SerialNo != null && m.SerialNo.ToUpper().Contains(searchTerm))
                        || (m.Name != null && m.Name.ToUpper().Contains(searchTerm))
                        || (m.UniqueCode != null && m.UniqueCode.ToUpper().Contains(searchTerm)));

            // Unlike SearchTerm, the whole SerialNo value is matched as one substring, spaces
            // included, and an asset with a null serial number never matches.
            if (!string.IsNullOrEmpty(SerialNo))
                result.Add(m => m.SerialNo != null && m.SerialNo.ToUpper().Contains(SerialNo.ToUpper()));

            if (!string.IsNullOrEmpty(UniqueCode))
                result.Add(m => m.UniqueCode != null && m.UniqueCode.ToUpper().Contains(UniqueCode.ToUpper()));

            // An asset matches when any one of its tag links carries this id.
            if (TagId.HasValue)
                result.Add(m => m.Tags.Any(n => n.TagId == TagId.Value));

            if (StateId.HasValue)
                result.Add(m => m.States.Any(n => n.StateId == StateId.Value));

            if (AssetTypeId.HasValue)
                result.Add(m => m.AssetTypeId == AssetTypeId.Value);

            // An empty array is not null, so it adds a condition that no asset can meet. The same
            // holds for CurrentZoneIds, CurrentIssueReturnActivityIds and CurrentUserIds.
            if (AssetTypeIds != null)
                result.Add(m => AssetTypeIds.Contains(m.AssetTypeId));

            // Only a SensorType with a measurement type name counts as supporting telemetry, so
            // false matches every other kind of asset type as well.
            if (IsTelemetrySupported.HasValue)
                result.Add(m => (m.AssetType is SensorType && ((SensorType)m.AssetType).MeasurementTypeName != null) == IsTelemetrySupported.Value);

            if (AssetTypeCategoryId.HasValue)
                result.Add(m => m.AssetType.CategoryId == AssetTypeCategoryId.Value);

            // The flag defaults to false, so assets of deleted types are left out unless the
            // caller asks for them.
            if (!IncludeDeletedAssetTypes)
                result.Add(m => !m.AssetType.IsDeleted);

            if (IsEnabled.HasValue)
                result.Add(m => m.IsEnabled == IsEnabled.Value);

            if (IsIssued.HasValue)
                result.Add(m => m.IsIssued == IsIssued.Value);

            if (IsProbe.HasValue)
                result.Add(m => m.AssetType.IsProbe == IsProbe.Value);

            // Only a CustomAssetType can support grouped issue, so false also matches every other
            // asset type.
            if (IsGroupedIssueAsset.HasValue)
                result.Add(m => (m.AssetType is CustomAssetType && ((CustomAssetType)m.AssetType).SupportsGroupedIssue) == IsGroupedIssueAsset.Value);

            if (IsCalibrationDependant.HasValue)
                result.Add(m => m.AssetType.IsCalibrationDependant == IsCalibrationDependant.Value);

            if (ProbeRequirement.HasValue)
                result.Add(m => m.AssetType.ProbeRequirement == ProbeRequirement.Value);

            if (ProbeId.HasValue)
                result.Add(m => m.ProbeId == ProbeId.Value);

            // The issue zone takes precedence: an asset with CurrentIssueZoneId A and
            // CurrentMoveZoneId B counts as being in A, not B.
            if (CurrentZoneId.HasValue)
                result.Add(m => (m.CurrentIssueZoneId ?? m.CurrentMoveZoneId) == CurrentZoneId.Value);

            // The HasValue check drops assets that have neither zone.
            if (CurrentZoneIds != null)
                result.Add(m => (m.CurrentIssueZoneId ?? m.CurrentMoveZoneId).HasValue && CurrentZoneIds.Contains((m.CurrentIssueZoneId ?? m.CurrentMoveZoneId).Value));

            // An asset with no zone at all evaluates to false here, so IsOffsite=false includes
            // it.
            if (IsOffsite.HasValue)
                result.Add(m => (m.CurrentIssueZone != null ? m.CurrentIssueZone.IsOffsite : m.CurrentMoveZone != null && m.CurrentMoveZone.IsOffsite) == IsOffsite.Value);

            if (CurrentIssueReturnActivityId.HasValue)
                result.Add(m => m.CurrentIssueReturnActivityId == CurrentIssueReturnActivityId.Value);

            if (CurrentIssueReturnActivityIds != null)
                result.Add(m => m.CurrentIssueReturnActivityId.HasValue && CurrentIssueReturnActivityIds.Contains(m.CurrentIssueReturnActivityId.Value));

            if (CurrentUserId.HasValue)
                result.Add(m => m.CurrentUserId == CurrentUserId.Value);

            if (CurrentUserIds != null)
                result.Add(m => m.CurrentUserId.HasValue && CurrentUserIds.Contains(m.CurrentUserId.Value));

            if (CalibrationDueBeforeDate.HasValue)
            {
                // The offset comes from the DateTime's Kind: Utc gives a zero offset, while Local
                // or Unspecified take the local offset.
                var dueBefore = new DateTimeOffset(CalibrationDueBeforeDate.Value);
                // A Sensor's override date wins over its calculated one. The comparison is strict,
                // so a due date equal to the cutoff is excluded, and an asset with no due date
                // does not match.
                result.Add(m => (m is Sensor ? ((Sensor)(Asset)m).OverrideCalibrationDueDate ?? m.CalculatedCalibrationDueDate : m.CalculatedCalibrationDueDate) < dueBefore);
            }

            // An asset matches when any of its instrument move records belongs to the given batch.
            if (BatchMoveRecordId.HasValue)
                result.Add(m => m.InstrumentMoveRecords.Any(n => n.BatchMoveRecordId == BatchMoveRecordId.Value));

            return result;
        }
    }
}
