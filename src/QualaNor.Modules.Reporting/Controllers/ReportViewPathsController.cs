/*
 * Serves Select2-style option lists from an injected in-memory collection of report view paths.
 * GetOptions pages the collection through AsQueryable, ordering by DisplayName unless the request
 * gives an order, and reports whether more results follow the current page. GetOption looks up a
 * single entry by its view's relative path. Both map entries through AsOption, so an id returned
 * by GetOptions can be passed back to GetOption.
 */
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;

namespace QualaNor.Modules.Reporting.Controllers
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using QualaNor.Modules.Controllers.Interfaces;
    using QualaNor.Modules.Responses;
    using QualaNor.Modules.Paging;
    using QualaNor.Modules.Reporting.Models;
    using QualaNor.Modules.Reporting.Models.Filters;
    using System.Threading;
    
    public class ReportViewPathsController : Controller, ISelect2OptionsController<ReportViewPath, ReportViewPathFilter, string>
    {
        private readonly IEnumerable<ReportViewPath> reportViews;

        public ReportViewPathsController(IEnumerable<ReportViewPath> reportViewPaths)
        {
            this.reportViews = reportViewPaths;
        }

        /// <inheritdoc cref="ISelect2OptionsController{TModel,TFilter}.GetOptions"/>
        [HttpPost]
        public Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<ReportViewPath, ReportViewPathFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
        {
            // Apply default ordering if none has been specified.
            //
            if (request.OrderBy == null) request.OrderBy = new OrderSelectorCollection
            {
                new OrderSelector { PropertyName = nameof(ReportViewPath.DisplayName) }
            };

            // Create a queryable from our report collection.
            //
            var items = this.reportViews.AsQueryable();
            // Paging runs in memory over the injected collection, and the result carries both the
            // page items and the total count used below.
            var response = await items
                .Page(request)
                .Execute(cancellationToken)
                .ConfigureAwait(false);

            // more is true when items remain after this page: a total of 25 with Skip 10 and Take
            // 10 gives 25 > 20, so true, while Skip 20 gives false.
            return new Select2QueryResponse
            {
                results = response.Items.Select(m => AsOption(m)),
                more = response.TotalResultsCount > (request.Skip + request.Take)
            };
        });

        /// <inheritdoc cref="ISelect2OptionsController{TModel,TFilter}.GetOption"/>
        [HttpPost]
        public ApiResponse GetOption(string id) => ApiResponseBuilder.Create(() =>
        {
            // First throws InvalidOperationException when no entry matches, so id must be a
            // relative path as produced by AsOption.
            var item = this.reportViews.First(m => m.ViewDescriptor.RelativePath == id);
            return AsOption(item);
        });

        /// <summary>
        /// Creates a <see cref="Select2Option"/> from a report view path.
        /// </summary>
        private Select2Option AsOption(ReportViewPath item) => new Select2Option
        {
            id = item.ViewDescriptor.RelativePath,
            text = item.DisplayName
        };
    }
}
