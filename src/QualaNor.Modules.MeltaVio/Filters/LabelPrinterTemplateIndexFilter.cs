/*
 * Adds optional search and enabled-state conditions to the base filter expressions for label
 * printer templates. Both conditions can look through to the template's linked printer.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System.Linq.Expressions;

namespace QualaNor.Modules.MeltaVio.Filters
{
    [JSViewModel]
    public class LabelPrinterTemplateIndexFilter :
        DbEntityIndexFilter<LabelPrinterTemplate>, ISearchFilter
    {
        public string? SearchTerm { get; set; }
        public bool? IsEnabled { get; set; }

        protected override IEnumerable<Expression<Func<LabelPrinterTemplate, bool>>> BuildExpression()
        {
            List<Expression<Func<LabelPrinterTemplate, bool>>> query = [.. base.BuildExpression()];

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Also matches on the linked printer's Name and UniqueId, so searching for a
                // printer finds its templates.
                query.Add(m => m != null &&
                    (
                        m.Name.ToUpper().Contains(SearchTerm.ToUpper()) ||
                        m.LabelPrinter.Name.ToUpper().Contains(SearchTerm.ToUpper()) ||
                        m.LabelPrinter.UniqueId.ToUpper().Contains(SearchTerm.ToUpper())
                    ));
            }

            if (IsEnabled.HasValue)
            {
                // Filters on the linked printer's enabled flag, not on any flag of the template
                // itself.
                query.Add(m => m.LabelPrinter.IsEnabled == IsEnabled.Value);
            }

            return query;
        }
    }
}
