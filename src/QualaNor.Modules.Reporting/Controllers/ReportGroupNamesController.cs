/*
 * Supplies Select2 dropdown options listing the distinct, non-empty group names of the latest
 * report definitions, paged per request, plus a lookup that turns one name back into an option.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Controllers.Interfaces;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.Reporting.Models.Filters;

namespace QualaNor.Modules.Reporting.Controllers
{
    public class ReportGroupNamesController : Controller, ISelect2OptionsController<string, ReportGroupNameFilter, string>
    {
        private readonly IReportDefinitionManager reportDefinitionManager;

        public ReportGroupNamesController(IReportDefinitionManager reportDefinitionManager)
        {
            this.reportDefinitionManager = reportDefinitionManager;
        }

        [HttpPost]
        public async Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<string, ReportGroupNameFilter> request, CancellationToken cancellationToken)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                var distinctNames = reportDefinitionManager.GetLatestReports()
                    .Select(m => m.GroupName);

                // When the filter asks for it, the typed search term is added so a new group name
                // can be offered; an empty term or one matching an existing name disappears in the
                // filtering below.
                if (request.Filter.IncludeSearchTermInResults)
                {
                    distinctNames = distinctNames.Concat(new[] { request.Filter.SearchTerm });
                }

                // Empty names are removed and duplicates merged before paging, so page sizes and
                // the total count refer to unique names.
                var queryable = distinctNames
                    .Where(m => !string.IsNullOrEmpty(m))
                    .Distinct()
                    .AsQueryable();

                var pagingResult = await queryable.Page(request)
                    .Execute(cancellationToken).ConfigureAwait(false);

                return new Select2QueryResponse
                {
                    more = pagingResult.TotalResultsCount > (request.Skip + request.Take),
                    results = pagingResult.Items.Select(AsOption)
                };
            });
        }

        [HttpPost]
        public ApiResponse GetOption(string id)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Nothing is looked up: the id serves as both value and label, so any string,
                // known or not, becomes an option.
                var option = AsOption(id);
                return option;
            });
        }

        private Select2Option AsOption(string item)
        {
            return new Select2Option
            {
                id = item,
                text = item
            };
        }
    }
}
