/*
 * Adds optional search and enabled-state conditions to the base filter expressions for label
 * printers. A condition is added only for each criterion that is set.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System.Linq.Expressions;

namespace QualaNor.Modules.MeltaVio.Filters
{
    [JSViewModel]
    public class LabelPrinterIndexFilter :
        DbEntityIndexFilter<LabelPrinter>, ISearchFilter
    {
        public string? SearchTerm { get; set; }
        public bool? IsEnabled { get; set; }

        protected override IEnumerable<Expression<Func<LabelPrinter, bool>>> BuildExpression()
        {
            List<Expression<Func<LabelPrinter, bool>>> query = [.. base.BuildExpression()];

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Upper-casing both sides makes the match case-insensitive. A term matches when it
                // occurs in either the printer's Name or its UniqueId.
                query.Add(m => m != null &&
                    (
                        m.Name.ToUpper().Contains(SearchTerm.ToUpper()) ||
                        m.UniqueId.ToUpper().Contains(SearchTerm.ToUpper())
                    ));
            }

            if (IsEnabled.HasValue)
            {
                // A null `IsEnabled` leaves printers of both states in the results.
                query.Add(m => m.IsEnabled == IsEnabled.Value);
            }

            return query;
        }
    }
}
