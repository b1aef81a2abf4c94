/*
 * Exposes two POST actions over the ScenarioMeasurementGroupMeasurands set of the injected
 * CoreDbContext. Each action runs inside ApiResponseBuilder.Create and ends with one SaveChanges
 * call. Delete removes the posted entity by its ID. Create inserts a new row when the ID is empty
 * and otherwise updates the stored row.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Observable.Models;

namespace QualaNor.Modules.Simulation.Scenario.Controllers;

public class ScenarioMeasurementGroupMeasurandsController(CoreDbContext dbContext) : ApiController<CoreDbContext, ScenarioMeasurementGroupMeasurand>(dbContext)
{
	[HttpPost]
	public Sylenix.CS.Universal.Classes.ApiResponse Delete(ScenarioMeasurementGroupMeasurand viewModel)
	{
		return ApiResponseBuilder.Create(() =>
		{
			// Single throws unless exactly one stored row has this ID, so an unknown ID fails
			// before Remove runs.
			var entity = db.ScenarioMeasurementGroupMeasurands.AsNoTracking().Single(x => x.ID == viewModel.ID);
			db.ScenarioMeasurementGroupMeasurands.Remove(viewModel);
			db.SaveChanges();
		});
	}

	[HttpPost]
	public Sylenix.CS.Universal.Classes.ApiResponse Create(ScenarioMeasurementGroupMeasurand viewModel)
	{
		return ApiResponseBuilder.Create(() =>
		{
			// An empty Guid marks a new row, so the server assigns the ID before adding it; any
			// other ID updates an existing row.
			var newEntity = viewModel.ID == Guid.Empty;

			if (newEntity)
			{
				viewModel.ID = Guid.NewGuid();
				db.ScenarioMeasurementGroupMeasurands.Add(viewModel);
			}
			else
			{
				// First throws when no stored row has the ID. Only MeasurementPropertyName and
				// SensorTypeId are copied over, and any other posted values are ignored.
				var dbEntity = db.ScenarioMeasurementGroupMeasurands.First(m => m.ID == viewModel.ID);

				dbEntity.MeasurementPropertyName = viewModel.MeasurementPropertyName;
				dbEntity.SensorTypeId = viewModel.SensorTypeId;
			}

			db.SaveChanges();
		});
	}
}
