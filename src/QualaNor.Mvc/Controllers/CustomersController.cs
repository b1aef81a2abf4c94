/*
 * Serves Customer records and builds composite views by delegating to injected address, user,
 * sensor and facility controllers. GetCustomerOverviewModel fetches customers through the
 * inherited GetOne. It then collects each related response under a route-like key and returns
 * everything as one array. GetSensors, GetUsers and GetFacilities pass the caller's getter to the
 * sibling controllers' GetManyWhere, filtered by CustomerId. Save inserts a customer together with
 * copies of the default scoped modules, or updates one, including adding, changing or removing its
 * address.
 */
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Mvc.Builders;

namespace QualaNor.Mvc.Controllers;

public class CustomersController : Select2OptionsApiController<Customer, CustomerIndexFilter>
{
	/// <summary>
	/// Sibling controllers are injected so the customer endpoints reuse their GetOne and
	/// GetManyWhere rather than querying those tables here.
	/// </summary>
	private readonly AddressesController addressesController;

	private readonly UsersController usersController;

	private readonly SensorsController sensorsController;

	private readonly FacilitiesController facilitiesController;

	public CustomersController(
		CoreDbContext dbContext,
		AddressesController addressesController,
		UsersController usersController,
		SensorsController sensorsController,
		FacilitiesController facilitiesController
	)
		: base(dbContext)
	{
		this.addressesController = addressesController;
		this.usersController = usersController;
		this.sensorsController = sensorsController;
		this.facilitiesController = facilitiesController;
	}
	protected override IQueryable<Customer> DbSet => db.Customers;

	[HttpPost]
	public Task<ApiResponse<PagingResponse<Customer>>> GetFilteredCustomers(PagingRequest<Customer, CustomerIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
		await this.BuildDbQuery(dbContext => dbContext.Customers.Page(request))
			.Subscribe<Customer>([])
			.Execute(cancellationToken));

	[HttpPost]
	public ApiResponse GetCustomerOverviewModel(ApiObservableGetter getter) => ApiResponseBuilder.Create(() => {
		// Every item in the returned Data.Items contributes its own address, facility and user
		// entries below, all under the same ConnectionId.
		var customer = GetOne(getter);

		// Only customers with an AddressId get an address entry. ToDictionary throws if two items
		// share an AddressId, because the key embeds that ID.
		var addresses = customer.Data.Items
			.Where(m => m.AddressId != null)
			.ToDictionary(
				m => $"Addresses/GetOne/{m.AddressId}",
				m => (ApiResponse)addressesController.GetOne(new ApiObservableGetter { EntityId = m.AddressId.Value, ConnectionId = getter.ConnectionId })
			);

		// Keys mirror route paths; for a customer whose ID is g, the key is
		// "Customers/GetFacilities/g".
		var facilities = customer.Data.Items
			.ToDictionary(
				m => $"Customers/GetFacilities/{m.ID}",
				m => (ApiResponse)GetFacilities(new ApiObservableGetter { EntityId = m.ID, ConnectionId = getter.ConnectionId })
			);

		var users = customer.Data.Items
			.ToDictionary(
				m => $"Customers/GetUsers/{m.ID}",
				m => (ApiResponse)GetUsers(new ApiObservableGetter { EntityId = m.ID, ConnectionId = getter.ConnectionId })
			);

		var results = new Dictionary<string, ApiResponse>();

		// The customer response goes in first, under string.Empty. AddRange then adds the related
		// entries and throws if any key repeats.
		results.Add(string.Empty, customer);
		results.AddRange(addresses);
		results.AddRange(facilities);
		results.AddRange(users);

		return results.ToArray();
	});

	/// <summary>
	/// GetSensors, GetUsers and GetFacilities all treat getter.EntityId as a customer ID and match
	/// it against each row's CustomerId.
	/// </summary>
	[HttpPost]
	public ApiResponse<ObservableResponse<Sensor>> GetSensors(ApiObservableGetter getter) => sensorsController.GetManyWhere(getter, m => m.CustomerId == getter.EntityId);

	[HttpPost]
	public ApiResponse<ObservableResponse<User>> GetUsers(ApiObservableGetter getter) => usersController.GetManyWhere(getter, m => m.CustomerId == getter.EntityId);

	[HttpPost]
	public ApiResponse<ObservableResponse<Facility>> GetFacilities(ApiObservableGetter getter) => facilitiesController.GetManyWhere(getter, m => m.CustomerId == getter.EntityId);

	[HttpPost]
	public ApiResponse Save(Customer viewModel) => ApiResponseBuilder.Create(() => {
		// insert as new item
		if (viewModel.ID == Guid.Empty)
		{
			// The ID is assigned before the module copies are built, because each copy needs it as
			// its CustomerId.
			viewModel.ID = Guid.NewGuid();

			// Rows with a null CustomerId form the default module set. With three such rows, three
			// new ScopedModule rows are added for this customer.
			var defaultModules = db.ScopedModules.Where(m => m.CustomerId == null).ToArray();
			var newScopedModules = defaultModules.Select(m => new ScopedModule { ModuleId = m.ModuleId, CustomerId = viewModel.ID }).ToArray();

			db.ScopedModules.AddRange(newScopedModules);
			db.Customers.Add(viewModel);
		}

		// update existing item
		else
		{
			// Include loads the stored address so the branches below can compare it with the
			// posted one. First throws when the ID is unknown.
			var model = db.Customers
				.Include(m => m.Address)
				.First(m => m.ID == viewModel.ID);

			model.Name = viewModel.Name;
			model.AssetIdPrefix = viewModel.AssetIdPrefix;
			model.ContactName = viewModel.ContactName;
			model.EmailAddress = viewModel.EmailAddress;
			model.Telephone = viewModel.Telephone;

			// update address
			if (viewModel.Address != null && model.Address != null)
			{
				// When both addresses exist, the stored row keeps its ID and only its four fields
				// change.
				model.Address.Street = viewModel.Address.Street;
				model.Address.City = viewModel.Address.City;
				model.Address.State = viewModel.Address.State;
				model.Address.ZipCode = viewModel.Address.ZipCode;
			}

			// add address
			else if (viewModel.Address != null && model.Address == null)
			{
				// A posted address with no stored counterpart gets a fresh ID and is attached as a
				// new row.
				viewModel.Address.ID = Guid.NewGuid();
				model.Address = viewModel.Address;
			}

			// remove address
			else if (viewModel.Address == null && model.Address != null)
			{
				// The Address row itself is deleted, not just unlinked. When neither side has an
				// address, nothing changes.
				db.Addresses.Remove(model.Address);
				model.Address = null;
			}
		}

		// save
		db.SaveChanges();
	});

	/// <summary>
	/// Select2 options use the customer ID as the value and the Name as the label.
	/// </summary>
	protected override Select2Option GetOption(Customer item) => new() { id = item.ID, text = item.Name };
}
