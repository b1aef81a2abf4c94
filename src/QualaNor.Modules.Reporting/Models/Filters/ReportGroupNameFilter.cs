/*
 * A string filter for report group names that adds a single flag, IncludeSearchTermInResults.
 */
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.Modules.Models.Filters;

namespace QualaNor.Modules.Reporting.Models.Filters
{
	public class ReportGroupNameFilter : StringFilter
	{
		public bool IncludeSearchTermInResults { get; set; }
	}
}
