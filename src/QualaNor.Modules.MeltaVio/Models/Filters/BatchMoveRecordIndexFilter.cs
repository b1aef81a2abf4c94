/*
 * Builds the search filter for batch move records. Each property that is set appends one predicate
 * to the list returned by the base class's BuildExpression, and unset properties add nothing. The
 * two date bounds carry localized display names.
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
    public class BatchMoveRecordIndexFilter : DbEntityIndexFilter<BatchMoveRecord>
    {
        public string BatchNo { get; set; }
        [Display(nameof(BatchMoveRecordIndexFilter_From), typeof(LocalizedText))]
        public DateTime? From { get; set; }
        [Display(nameof(BatchMoveRecordIndexFilter_To), typeof(LocalizedText))]
        public DateTime? To { get; set; }
        public Guid? ZoneId { get; set; }
        public MoveType? MoveType { get; set; }

        protected override IEnumerable<Expression<Func<BatchMoveRecord, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            if (!String.IsNullOrEmpty(BatchNo))
            {
                // Matches a substring without regard to case by upper-casing both sides; records
                // with a null batch number never match.
                expressions.Add(m => m.BatchNo != null && m.BatchNo.ToUpper().Contains(BatchNo.ToUpper()));
            }

            if (From != null)
            {
                expressions.Add(m => m.IssuePeriod >= From);
            }

            if (To != null)
            {
                // Adding one day and using a strict less-than keeps the whole To day: a To of
                // midnight on day 5 admits issue periods up to, but not including, midnight on day
                // 6.
                var toDate = To.Value.AddDays(1);
                expressions.Add(m => m.IssuePeriod < toDate);
            }

            if (ZoneId != null)
            {
                expressions.Add(m => m.ZoneId == ZoneId);
            }

            if (MoveType != null)
            {
                expressions.Add(m => m.MoveType == MoveType);
            }

            return expressions;
        }
    }
}
