/*
 * Serves zone data for paged lists, select-list options and editing. GetFilteredZones pages zones
 * and projects each one together with its parent, customer and facility, subscribing the result to
 * observable updates of those types, while GetZones filters through the inherited helper. Save
 * inserts or updates a zone in one SaveChanges call. Only for a new zone sent with a template ID
 * does it then print a label, after the save has committed.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Modules.MeltaVio.Services;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;

#pragma warning disable 1591

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// One row of the paged zone list, with the parent, customer and facility loaded alongside the
    /// zone by the query's projection.
    /// </summary>
    [JSViewModel]
    public class ZoneIndexRowViewModel
    {
        public Zone Zone { get; set; }
        public Zone Parent { get; set; }
        public Customer Customer { get; set; }
        public Facility Facility { get; set; }
    }

    [JSViewModel]
    public class ZoneSaveRequest
    {
        public Zone Zone { get; set; }

        /// <summary>
        /// When set and the zone is new, Save prints a label with this template; it is ignored for
        /// updates.
        /// </summary>
        public Guid? LabelPrinterTemplateId { get; set; }
    }

    /// <summary>
    /// Zone endpoints; a new zone's label can be printed when a label printer template is sent
    /// with it.
    /// </summary>
    public class ZonesController : Select2OptionsApiController<Zone, ZoneIndexFilter>
    {
        private readonly LabelPrinterManager labelPrinterManager;

        public ZonesController(CoreDbContext dbContext, LabelPrinterManager labelPrinterManager)
            : base(dbContext)
        {
            this.labelPrinterManager = labelPrinterManager;
        }

        protected override IQueryable<Zone> DbSet => db.Zones;

        [HttpPost]
        public Task<ApiResponse<PagingResponse<ZoneIndexRowViewModel>>> GetFilteredZones(PagingRequest<Zone, ZoneIndexFilter> request, CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create(async () =>
                await this.BuildDbQuery(dbContext => dbContext.Zones
                        .Page(request)
                        .Select(m => new ZoneIndexRowViewModel { Zone = m, Parent = m.Parent, Customer = m.Customer, Facility = m.Facility }))
                    .Subscribe<Zone>()
                    .Subscribe<Customer>(m => m.Name)
                    .Subscribe<Facility>(m => m.Name)
                    .Execute(cancellationToken)
                    .ConfigureAwait(false));
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<Zone>> GetZones(ZoneIndexFilter filter)
        {
            return GetManyWhere(filter, filter.GetExpression());
        }

        /// <summary>
        /// Adds the zone when its ID is empty, otherwise updates the stored zone; returns its ID.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<Guid?>> Save(ZoneSaveRequest request)
        {
            return ApiResponseBuilder.Create<Guid?>(async () =>
            {
                var viewModel = request.Zone;
                // An empty ID marks a new zone, and the server assigns the ID instead of accepting
                // one from the client.
                var isNew = viewModel.ID == Guid.Empty;
                Zone zone;
                if (isNew)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.Zones.Add(viewModel);
                    zone = viewModel;
                }
                else
                {
                    // First throws when no zone has the given ID, so an unknown non-empty ID fails
                    // the request instead of inserting a zone.
                    zone = db.Zones.First(m => m.ID == viewModel.ID);
                    // Only the fields below are copied from the request; every other property of
                    // the stored zone keeps its current value.
                    zone.Name = viewModel.Name;
                    zone.Location = viewModel.Location;
                    zone.ParentId = viewModel.ParentId;
                    zone.IsIssueSupported = viewModel.IsIssueSupported;
                    zone.IsOffsite = viewModel.IsOffsite;
                    zone.Code = viewModel.Code;
                    zone.ControlledAreaAccessCode = viewModel.ControlledAreaAccessCode;
                    zone.CustomerId = viewModel.CustomerId;
                    // A facility is kept only when a customer is set.
                    zone.FacilityId = viewModel.CustomerId == null ? null : viewModel.FacilityId;
                }

                db.SaveChanges();

                // Printing runs after SaveChanges, so a label is produced only for a stored zone,
                // and a print failure leaves the new zone saved.
                if (isNew && request.LabelPrinterTemplateId != null)
                {
                    await labelPrinterManager.Print(request.LabelPrinterTemplateId.Value, zone).ConfigureAwait(false);
                }

                return zone.ID;
            });
        }

        /// <summary>
        /// Maps a zone to a select-list option, with its ID as the value and its name as the shown
        /// text.
        /// </summary>
        protected override Select2Option GetOption(Zone item)
        {
            return new Select2Option
            {
                id = item.ID,
                text = item.Name
            };
        }
    }
}
