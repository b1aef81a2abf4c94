/*
 * Creates or updates GPS reference points. An empty ID marks a new record, which gets a fresh GUID
 * and is added through the ReferencePoints set. Any other ID loads the stored point and overwrites
 * four of its fields. Both paths end in one SaveChanges call.
 */
using System;
using System.Linq;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Survey.Controllers.Abstractions;
using QualaNor.Modules.Survey.Models.Filters;

namespace QualaNor.Modules.Survey.Controllers;

public class GpsReferencePointsController  : ReferencePointsController<GpsReferencePoint, GpsReferencePointIndexFilter>
{
	public GpsReferencePointsController(CoreDbContext dbContext) : base(dbContext)
	{
	}

	[HttpPost]
	public ApiResponse Save(GpsReferencePoint viewModel) => ApiResponseBuilder.Create(() =>
	{
		if (viewModel.ID == Guid.Empty)
		{
			// The key is assigned before Add, so the entity is tracked with its final ID.
			viewModel.ID = Guid.NewGuid();
			db.ReferencePoints.Add(viewModel);
		}
		else
		{
			// First throws when no stored point has this ID.
			GpsReferencePoint dbEntity = db.GpsReferencePoints.First(m => m.ID == viewModel.ID);

			dbEntity.Name = viewModel.Name;
			dbEntity.Location = viewModel.Location;
			dbEntity.CustomerId = viewModel.CustomerId;
			dbEntity.FacilityId = viewModel.FacilityId;
		}
		    
		db.SaveChanges();
	});
}
