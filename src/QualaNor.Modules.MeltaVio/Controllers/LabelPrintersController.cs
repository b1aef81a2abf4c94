/*
 * Exposes label printers as select options, paged queries and template lookups, and saves edits to
 * an existing printer. Save loads the stored printer with its templates and copies two fields. It
 * then reconciles the template collection against the submitted one by ID and commits everything
 * with one SaveChanges. New printers cannot be created here.
 */
using System;
using System.Collections.Generic;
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
using LocalizedText = global::QualaNor.Modules.MeltaVio.Resources.LocalizedText;
using QualaNor.Modules.Responses;
using QualaNor.Core.Controllers.Abstractions;
using ApiResponse = Sylenix.CS.Universal.Classes.ApiResponse;
using QualaNor.Modules.MeltaVio.Filters;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Modules.Paging;
using QualaNor.Core.Extensions;

namespace QualaNor.Modules.MeltaVio.Controllers
{
    ///<summary>
    /// Api controller for the LabelPrinters database table.
    ///</summary>
    public class LabelPrintersController : Select2OptionsApiController<LabelPrinter, LabelPrinterIndexFilter>
    {
        public LabelPrintersController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<LabelPrinter> DbSet => db.LabelPrinters;

        [HttpPost]
        public ApiResponse Save(LabelPrinter viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty ID marks a printer that was never stored, so the add is rejected before
                // any database access.
                if (viewModel.ID == Guid.Empty)
                {
                    throw new NotSupportedException(LocalizedText.LabelPrinterController_InvalidOperation_AddPrinterNotSupported);
                }

                // First throws when no printer has this ID. Templates are loaded so the join below
                // compares against the stored set.
                var printer = db.LabelPrinters.Include(m => m.Templates).First(m => m.ID == viewModel.ID);

                // Only IsEnabled and Name are taken from the submitted printer; its other fields
                // are ignored.
                printer.IsEnabled = viewModel.IsEnabled;
                printer.Name = viewModel.Name;

                // ToArray fixes the pair list before the loops below add to and remove from
                // printer.Templates, so they never enumerate a collection they are changing.
                // NewItem holds the submitted template and OldItem the stored one, each null when
                // the other side has no match by ID.
                var templatePairs = printer.Templates.FullOuterJoin(viewModel.Templates, m => m.ID, m => m.ID, (m, n) => new { NewItem = n, OldItem = m }).ToArray();

                // Stored templates missing from the submission are deleted. Example: with A and B
                // stored and B and C submitted, A is deleted here, B is updated below and C is
                // added last.
                foreach (var pair in templatePairs.Where(m => m.NewItem == null))
                {
                    // The DbSet removal marks the row for deletion; the collection removal keeps
                    // the loaded printer's list in step.
                    db.LabelPrinterTemplates.Remove(pair.OldItem);
                    printer.Templates.Remove(pair.OldItem);
                }

                foreach (var pair in templatePairs.Where(m => m.OldItem != null && m.NewItem != null))
                {
                    // Matched templates take only Name and Template from the submission.
                    pair.OldItem.Name = pair.NewItem.Name;
                    pair.OldItem.Template = pair.NewItem.Template;
                }

                foreach (var pair in templatePairs.Where(m => m.OldItem == null))
                {
                    printer.Templates.Add(pair.NewItem);
                }

                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse GetTemplates(ApiObservableGetter getter) => ApiResponseBuilder.Create(() =>
        {
            // Returns the templates whose LabelPrinterId equals the getter's EntityId.
            var response = getter.GetResponseAndSubscribe(db, m => m.LabelPrinterTemplates, m => m.LabelPrinterId == getter.EntityId);
            return response;
        });

        /// <summary>
        /// Shows Name, or UniqueId when Name is null, followed with no space by the offline marker
        /// when IsOnline is not true.
        /// </summary>
        protected override Select2Option GetOption(LabelPrinter item) => new Select2Option
        {
            id = item.ID,
            text = (item.Name != null ? item.Name : item.UniqueId) + (item.IsOnline != true ? "(" + LocalizedText.LabelPrinter_Offline + ")" : "")
        };

        [HttpPost]
        public Task<ApiResponse<PagingResponse<LabelPrinter>>> GetFilteredLabelPrinters(PagingRequest<LabelPrinter, LabelPrinterIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
        {
            // Pages the printers per request with no related data included, subscribes for
            // LabelPrinter, then executes.
            return await this.BuildDbQuery(dbContext => dbContext.LabelPrinters.Page(request)).Subscribe<LabelPrinter>().Execute(cancellationToken).ConfigureAwait(false);
        });

    }
}
