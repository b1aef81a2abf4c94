/*
 * Handles GPS sample point requests. Updates copy the GPS location after the base update. Ignore
 * marks a stored request as Ignored and saves. The request is looked up only by ID through the
 * general SamplePointRequests set, so it matches whichever request type has that ID.
 */
using System.Linq;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Modules.Survey.Controllers.Abstractions;

namespace QualaNor.Modules.Survey.Controllers;

public class GpsSamplePointRequestsController : SamplePointRequestsController<GpsSamplePointRequest>
{
	public GpsSamplePointRequestsController(CoreDbContext dbContext) : base(dbContext)
	{
	}

	protected override void UpdateEntity(GpsSamplePointRequest dbEntity, GpsSamplePointRequest viewModel)
	{
		// The base update runs first, and then Location is copied.
		base.UpdateEntity(dbEntity, viewModel);

		dbEntity.Location = viewModel.Location;
	}
	
	[HttpPost]
	public Task<ApiResponse> Ignore(GpsSamplePointRequest request) => ApiResponseBuilder.Create(async () =>
	{
		// Single throws when zero or several requests share the ID.
		SamplePointRequest dbEntity = db.SamplePointRequests.Single(x => x.ID == request.ID);

		dbEntity.State = SamplePointRequestState.Ignored;

		db.SaveChanges();
	});
}
