/*
 * Query helpers for report definitions. One keeps only the highest version in each revision group,
 * and the other detects dose reports by a word in the title.
 */
using QualaNor.Core.DbModels.Reporting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.Reporting.Extensions
{
    public static class ReportDefinitionExtensions
    {
        public static IEnumerable<ReportDefinition> SelectLatestRevisions(this IEnumerable<ReportDefinition> source)
        {
            ArgumentNullException.ThrowIfNull(source, nameof(source));
            // Each group yields its single highest-version definition; for example, versions 1, 3
            // and 2 in one group give version 3.
            return source.GroupBy(m => m.Revision.GroupId)
                         .Select(g => g.MaxBy(r => r.Revision.Version));
        }

        public static bool IsDoseReport(this ReportDefinition reportDefinition)
        {
            ArgumentNullException.ThrowIfNull(reportDefinition, nameof(reportDefinition));

            // Only whole space-separated words match: "Dose Summary" counts, while "Dosimetry"
            // does not.
            bool isDoseReport = reportDefinition.Title.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Any(word => word.Equals("dose", StringComparison.OrdinalIgnoreCase));

            return isDoseReport;
        }
    }
}
