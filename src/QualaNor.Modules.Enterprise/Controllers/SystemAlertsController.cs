/*
 * Manages system alerts through the generic API controller. It serves a filtered, paged index
 * whose rows carry each alert with its level, customer and facility, and it saves an alert by
 * updating the stored row with the same ID or inserting a new one.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Modules.Enterprise.Controllers;

/// <summary>
/// System alerts shown to users while they are active; listing one and removal come from the base
/// controller.
/// </summary>
public class SystemAlertsController : ApiController<CoreDbContext, SystemAlert>
{
	public SystemAlertsController(CoreDbContext dbContext) : base(dbContext) { }

	[HttpPost]
	public Task<ApiResponse<PagingResponse<SystemAlertIndexRowViewModel>>> GetFilteredSystemAlerts(PagingRequest<SystemAlert, SystemAlertIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
	{
		// The level, customer and facility are projected next to the alert, so the index gets them
		// in the same query.
		return await this.BuildDbQuery(dbContext => dbContext.SystemAlerts
				.Page(request)
				.Select(m => new SystemAlertIndexRowViewModel
				{
					SystemAlert = m,
					AlertLevel = m.AlertLevel,
					Customer = m.Customer,
					Facility = m.Facility
				}))
			.Subscribe<SystemAlert>()
			.Subscribe<SystemAlertLevel>()
			.Execute(cancellationToken)
			.ConfigureAwait(false);
	});

	[HttpPost]
	public ApiResponse Save(SystemAlert viewModel) => ApiResponseBuilder.Create(() =>
	{
		// FirstOrDefault returns null rather than throwing, so a new alert can be posted with
		// Guid.Empty or any unknown ID.
		var alert = db.SystemAlerts.FirstOrDefault(m => m.ID == viewModel.ID);

		if (alert is null)
		{
			// An alert whose ID matches no stored row is saved as new under a fresh ID.
			viewModel.ID = Guid.NewGuid();
			db.SystemAlerts.Add(viewModel);
		}
		else
		{
			// Only these six fields are copied onto the tracked row, and any other posted value is
			// dropped.
			alert.AlertLevelId = viewModel.AlertLevelId;
			alert.DateStarted = viewModel.DateStarted;
			alert.DateEnded = viewModel.DateEnded;
			alert.Message = viewModel.Message;
			alert.CustomerId = viewModel.CustomerId;
			alert.FacilityId = viewModel.FacilityId;
		}

		db.SaveChanges();
	});
}
