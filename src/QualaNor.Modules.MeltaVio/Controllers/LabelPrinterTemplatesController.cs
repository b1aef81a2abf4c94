/*
 * Serves label printer templates to the client, both as select options and as paged, subscribed
 * query results. Both paths load each template together with its LabelPrinter, because the option
 * text uses printer fields.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;

using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.EntityFramework.Extensions;
using Microsoft.AspNetCore.Http;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;

using ApiResponse = Sylenix.CS.Universal.Classes.ApiResponse;
using LocalizedText = global::QualaNor.Modules.MeltaVio.Resources.LocalizedText;
using QualaNor.Modules.MeltaVio.Filters;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Core.Controllers.Abstractions;

namespace QualaNor.Modules.MeltaVio.Controllers
{
    ///<summary>
    /// Api controller for the LabelPrinterTemplates database table.
    ///</summary>
    public class LabelPrinterTemplatesController : Select2OptionsApiController<LabelPrinterTemplate, LabelPrinterTemplateIndexFilter>
    {
        public LabelPrinterTemplatesController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// GetOption reads item.LabelPrinter for every item, so this Include keeps the printer's
        /// Name, UniqueId and IsOnline available for the option text.
        /// </summary>
        protected override IQueryable<LabelPrinterTemplate> DbSet => db.LabelPrinterTemplates.Include(m => m.LabelPrinter);

        /// <summary>
        /// The text is the printer's Name, or its UniqueId when Name is null, then a dash and the
        /// template name. The offline marker is added when IsOnline is false or null.
        /// </summary>
        protected override Select2Option GetOption(LabelPrinterTemplate item) => new Select2Option
        {
            id = item.ID,
            text = $"{item.LabelPrinter.Name ?? item.LabelPrinter.UniqueId} - {item.Name} {(item.LabelPrinter.IsOnline != true ? "(" + LocalizedText.LabelPrinter_Offline + ")" : "")}",
        };

        [HttpPost]
        public Task<ApiResponse<PagingResponse<LabelPrinterTemplate>>> GetFilteredLabelPrinterTemplates(PagingRequest<LabelPrinterTemplate, LabelPrinterTemplateIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
        {
            // The context comes from BuildDbQuery. The query is paged per the request, subscribed
            // for LabelPrinterTemplate and run with the caller's cancellation token.
            return await this.BuildDbQuery(dbContext => dbContext.LabelPrinterTemplates.Include(m => m.LabelPrinter)
                                                                            .Page(request))
                                                                            .Subscribe<LabelPrinterTemplate>().Execute(cancellationToken).ConfigureAwait(false);
        });

    }
}
