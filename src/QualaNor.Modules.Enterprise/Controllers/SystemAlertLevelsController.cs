/*
 * Manages system alert levels stored in the core database context. It pages them, offers them as
 * options keyed by ID with the name as text, and saves each one by inserting a new level or
 * updating a stored one.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Modules.Enterprise.Controllers;

public class SystemAlertLevelsController : Select2OptionsApiController<SystemAlertLevel, SystemAlertLevelIndexFilter>
{
	public SystemAlertLevelsController(Core.Database.CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<SystemAlertLevel> DbSet => db.SystemAlertLevels;

	[HttpPost]
	public Task<ApiResponse<PagingResponse<SystemAlertLevel>>> GetFilteredSystemAlertLevels(PagingRequest<SystemAlertLevel, SystemAlertLevelIndexFilter> request, CancellationToken cancellationToken) => ApiResponseBuilder.Create(async () =>
	{
		// The delegate applies the request's paging to the SystemAlertLevels set, and BuildDbQuery
		// then runs it with the caller's cancellation token.
		Func<Core.Database.CoreDbContext, PagingQueryable<SystemAlertLevel>> func = dbContext => dbContext.SystemAlertLevels.Page(request);
		return await this.BuildDbQuery(func).Subscribe<SystemAlertLevel>().Execute(cancellationToken).ConfigureAwait(false);
	});

	[HttpPost]
	public ApiResponse Save(SystemAlertLevel viewModel) => ApiResponseBuilder.Create(() =>
	{
		var alertLevel = db.SystemAlertLevels.FirstOrDefault(m => m.ID == viewModel.ID);

		// An unknown ID inserts the incoming object under a fresh ID. A known ID copies only
		// Priority, Description, Name and Color onto the stored level, so its other fields keep
		// their stored values.
		if (alertLevel is null)
		{
			viewModel.ID = Guid.NewGuid();
			db.SystemAlertLevels.Add(viewModel);
		}
		else
		{
			alertLevel.Priority = viewModel.Priority;
			alertLevel.Description = viewModel.Description;
			alertLevel.Name = viewModel.Name;
			alertLevel.Color = viewModel.Color;
		}

		db.SaveChanges();
	});

	protected override Select2Option GetOption(SystemAlertLevel item) => new()
	{
		id = item.ID, 
		text = item.Name
	};
}
