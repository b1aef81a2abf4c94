/*
 * Builds the search filter for instrument move records, appending one predicate per set property
 * to the list from the base class's BuildExpression. Batch number, move type, zone and issue dates
 * are read through the linked BatchMoveRecord, each behind a null check, so records without a
 * batch drop out whenever one of these is set. Upload dates test SensorResultDateUpdated, and the
 * id filters compare keys on the record or its Asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.MeltaVio.Resources;
using static QualaNor.Modules.MeltaVio.Resources.LocalizedText;

namespace QualaNor.Modules.MeltaVio.Models.Filters
{
    [JSViewModel]
    public class InstrumentMoveRecordIndexFilter : DbEntityIndexFilter<InstrumentMoveRecord>
    {
        [Display(nameof(InstrumentMoveRecordIndexFilter_IssuedFrom), typeof(LocalizedText))]
        public DateTime? IssuedFrom { get; set; }
        [Display(nameof(InstrumentMoveRecordIndexFilter_IssuedTo), typeof(LocalizedText))]
        public DateTime? IssuedTo { get; set; }
        [Display(nameof(InstrumentMoveRecordIndexFilter_ResultsUploadedFrom), typeof(LocalizedText))]
        public DateTime? ResultsUploadedFrom { get; set; }
        [Display(nameof(InstrumentMoveRecordIndexFilter_ResultsUploadedTo), typeof(LocalizedText))]
        public DateTime? ResultsUploadedTo { get; set; }
        public string BatchNo { get; set; }
        public MoveType? MoveType { get; set; }
        public Guid? ZoneId { get; set; }
        public Guid? BatchId { get; set; }
        public Guid? AssetTypeId { get; set; }
        public Guid? AssetId { get; set; }

        protected override IEnumerable<Expression<Func<InstrumentMoveRecord, bool>>> BuildExpression()
        {

            var expressions = base.BuildExpression().ToList();
            if (!string.IsNullOrEmpty(BatchNo))
            {
                // Uses the same case-insensitive substring test as the batch filter, but applies
                // it to the batch number of the linked batch.
                expressions.Add(m => m.BatchMoveRecord != null &&
                                     m.BatchMoveRecord.BatchNo != null &&
                                     m.BatchMoveRecord.BatchNo.ToUpper().Contains(BatchNo.ToUpper()));
            }
            if (MoveType != null)
            {
                expressions.Add(m => m.BatchMoveRecord != null && (m.BatchMoveRecord.MoveType == MoveType));
            }
            if (IssuedFrom != null)
            {
                expressions.Add(m => m.BatchMoveRecord != null &&
                                     m.BatchMoveRecord.IssuePeriod >= IssuedFrom);
            }
            if (IssuedTo != null)
            {
                // Adding a day and using a strict less-than keeps the whole IssuedTo day: a value
                // of midnight on day 5 admits issue periods before midnight on day 6.
                var toDate = IssuedTo.Value.AddDays(1);
                expressions.Add(m => m.BatchMoveRecord != null &&
                                     m.BatchMoveRecord.IssuePeriod < toDate);
            }
            if (ResultsUploadedFrom != null)
            {
                // Records with no sensor result time are dropped whenever either upload bound is
                // set.
                expressions.Add(m => m.SensorResultDateUpdated.HasValue && m.SensorResultDateUpdated >= ResultsUploadedFrom);
            }
            if (ResultsUploadedTo != null)
            {
                var toDate = ResultsUploadedTo.Value.AddDays(1);
                expressions.Add(m => m.SensorResultDateUpdated.HasValue && m.SensorResultDateUpdated < toDate);
            }

            if (ZoneId != null)
            {
                expressions.Add(m => m.BatchMoveRecord != null &&
                                     m.BatchMoveRecord.ZoneId == ZoneId);
            }

            if (BatchId != null)
            {
                // Compares the foreign key directly, so no null guard on the navigation is needed.
                expressions.Add(m => m.BatchMoveRecordId == BatchId);
            }

            if (AssetTypeId != null)
            {
                expressions.Add(m => m.Asset != null && m.Asset.AssetTypeId == AssetTypeId);
            }

            if (AssetId != null)
            {
                // An asset id matches the record's own asset or any asset whose ProbeId equals it,
                // so filtering by a probe's id also returns records for assets that reference that
                // probe.
                expressions.Add(m => m.AssetId == AssetId.Value || m.Asset != null && m.Asset.ProbeId == AssetId.Value);
            }

            return expressions;
        }
    }
}
