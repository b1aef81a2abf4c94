/*
 * Narrows working-life extensions by optional start bound, end bound and radioactive source, on
 * top of the base filter expressions. Each bound passes through `OffsetDateFromDateTime` before
 * the comparison.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System.Linq.Expressions;

namespace QualaNor.Modules.MeltaVio.Models.Filters
{
    [JSViewModel]
    public class RadioactiveSourceWorkingLifeExtensionIndexFilter :
        DbEntityIndexFilter<RadioactiveSourceWorkingLifeExtension>
    {
        public Guid? RadioactiveSourceId { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }

        protected override IEnumerable<Expression<Func<RadioactiveSourceWorkingLifeExtension, bool>>> BuildExpression()
        {
            List<Expression<Func<RadioactiveSourceWorkingLifeExtension, bool>>> query = [.. base.BuildExpression()];

            if (From.HasValue)
            {
                // Copying the value into a local makes the expression capture a plain `DateTime`
                // rather than the nullable property.
                DateTime from = From.Value;

                query.Add(m => m.StartDate >= m.StartDate.OffsetDateFromDateTime(from));
            }

            if (To.HasValue)
            {
                // Adding a day makes the bound exclusive at the start of the following day. A `To`
                // of day D therefore keeps every `EndDate` falling anywhere within D.
                DateTime to = To.Value.AddDays(1);

                query.Add(m => m.EndDate < m.EndDate.OffsetDateFromDateTime(to));
            }

            if (RadioactiveSourceId.HasValue)
            {
                // Comparing with the nullable property matches only rows for that one source.
                query.Add(m => m.RadioactiveSourceId == RadioactiveSourceId);
            }

            return query;
        }
    }
}
