/*
 * Serves facility records through POST actions: a paged and subscribed listing, the sensors and
 * users that belong to one facility, and a single save action that either creates or updates a
 * facility. Sensor and user lookups are passed to the injected controllers with a filter on
 * FacilityId. Save chooses its path by whether ID is empty: a new facility gets copies of its
 * customer's unscoped modules, while an existing one has its fields copied across and its address
 * reconciled. Select2 options map each facility to its ID and name.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Mvc.Responses;
using Sylenix.SignalR.MvcServer.Controllers;
using Sylenix.Observable.Models;
using QualaNor.Core;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Mvc.Models.Filters;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Models;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Mvc.Controllers
{
    public class FacilitiesController : Select2OptionsApiController<Facility, FacilityIndexFilter>
    {
        private readonly UsersController usersController;
        private readonly SensorsController sensorsController;

        public FacilitiesController(CoreDbContext dbContext, UsersController usersController, SensorsController sensorsController)
            : base(dbContext)
        {
            this.usersController = usersController;
            this.sensorsController = sensorsController;
        }

        /// <inheritdoc />
        protected override IQueryable<Facility> DbSet => db.Facilities;

        [HttpPost]
        public Task<ApiResponse<PagingResponse<Facility>>> GetFilteredFacilities(PagingRequest<Facility, FacilityIndexFilter> request, CancellationToken cancellationToken)
        {
            // Page(request) applies the request's paging to the Facilities set, and the subscribed
            // query runs under the caller's cancellation token.
            return ApiResponseBuilder.Create(async () =>
                await this.BuildDbQuery(dbContext => dbContext.Facilities.Page(request))
                    .Subscribe<Facility>()
                    .Execute(cancellationToken).ConfigureAwait(false)
            );
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<Sensor>> GetSensors(ApiObservableGetter getter)
        {
            // getter.EntityId is read as the facility ID, so one getter carries both the
            // observable request and the parent key.
            return sensorsController.GetManyWhere(getter, m => m.FacilityId == getter.EntityId);
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<User>> GetUsers(ApiObservableGetter getter)
        {
            return usersController.GetManyWhere(getter, m => m.FacilityId == getter.EntityId);
        }

        [HttpPost]
        public ApiResponse Save(Facility viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty Guid marks a new facility; the ID is assigned before the module copies
                // are built so that each copy's FacilityId points at it.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();

                    // Only customer-wide rows, those with a null FacilityId, are copied; for
                    // example, a customer with two such modules gives the new facility two
                    // ScopedModule rows with the same ModuleId and CustomerId values.
                    var modules = db.ScopedModules.Where(m => m.CustomerId == viewModel.CustomerId && m.FacilityId == null).ToArray();
                    var newModules = modules.Select(m => new ScopedModule()
                    {
                        ModuleId = m.ModuleId,
                        CustomerId = m.CustomerId,
                        FacilityId = viewModel.ID
                    }).ToArray();

                    db.ScopedModules.AddRange(newModules);

                    db.Facilities.Add(viewModel);
                }
                else
                {
                    // First throws when no facility has this ID, so a non-empty ID that is not in
                    // the database never creates a record.
                    var existingFacility = db.Facilities.Include(m => m.Address).First(m => m.ID == viewModel.ID);

                    // Only these scalar fields are copied, so CustomerId and any other posted
                    // properties are left unchanged on update.
                    existingFacility.Name = viewModel.Name;
                    existingFacility.AssetIdPrefix = viewModel.AssetIdPrefix;
                    existingFacility.ContactName = viewModel.ContactName;
                    existingFacility.EmailAddress = viewModel.EmailAddress;
                    existingFacility.Telephone = viewModel.Telephone;

                    // In the first of three cases, both addresses exist and the fields are updated
                    // in place; a posted address alone gets a fresh ID and is attached; a stored
                    // address alone is deleted; when both are null, nothing changes.
                    if (viewModel.Address != null && existingFacility.Address != null)
                    {
                        existingFacility.Address.Street = viewModel.Address.Street;
                        existingFacility.Address.City = viewModel.Address.City;
                        existingFacility.Address.State = viewModel.Address.State;
                        existingFacility.Address.ZipCode = viewModel.Address.ZipCode;
                    }
                    else if (viewModel.Address != null && existingFacility.Address == null)
                    {
                        viewModel.Address.ID = Guid.NewGuid();
                        existingFacility.Address = viewModel.Address;
                    }
                    else if (viewModel.Address == null && existingFacility.Address != null)
                    {
                        db.Addresses.Remove(existingFacility.Address);
                        existingFacility.Address = null;
                    }
                }

                // A single SaveChanges commits the facility together with its copied modules or
                // its address change.
                db.SaveChanges();
            });
        }

        /// <inheritdoc />
        protected override Select2Option GetOption(Facility item)
        {
            return new Select2Option
            {
                id = item.ID,
                text = item.Name
            };
        }
    }
}
