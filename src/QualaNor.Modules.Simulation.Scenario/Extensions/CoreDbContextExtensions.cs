/*
 * Extension methods on CoreDbContext that mark scenario rows and their dependent
 * ScenarioPointPositionMeasurmentGroupValues rows for removal. None of them calls SaveChanges, so
 * the caller must save afterwards for the deletions to take effect. Each method loads the stored
 * entity by ID with Single, which throws when no row or several rows match. It then removes that
 * entity and the dependents found through foreign keys.
 */
using System.Linq;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Simulation.Scenario.Extensions;

public static class CoreDbContextExtensions
{
	public static void DeleteTimelinePoint(this CoreDbContext db, ScenarioTimelinePoint timelinePoint)
	{
		var dbTimelinePoint = db.ScenarioTimelinePoints.Single(x => x.ID == timelinePoint.ID);

		db.ScenarioTimelinePoints.Remove(dbTimelinePoint);

		// This query is deferred: RemoveRange enumerates it, and the foreach below runs it against
		// the database again to reach each position's values.
		var dbScenarioPointPositions = db.ScenarioPointPositions.Where(x => x.TimelinePointId == timelinePoint.ID);
		db.ScenarioPointPositions.RemoveRange(dbScenarioPointPositions);

		foreach (var dbScenarioPointPosition in dbScenarioPointPositions)
		{
			var dbMeasurementGroupValues = db.ScenarioPointPositionMeasurmentGroupValues.Where(x => x.ScenarioPointPositionId == dbScenarioPointPosition.ID);
			db.ScenarioPointPositionMeasurmentGroupValues.RemoveRange(dbMeasurementGroupValues);
		}
	}

	public static void DeleteScenarioPoint(this CoreDbContext db, ScenarioPoint scenarioPoint)
	{
		var dbScenarioPoint = db.ScenarioPoints.Single(x => x.ID == scenarioPoint.ID);

		db.ScenarioPoints.Remove(dbScenarioPoint);

		// Each position's measurement group values are marked for removal before the positions
		// themselves.
		var dbs = db.ScenarioPointPositions.Where(x => x.ScenarioPointId == scenarioPoint.ID);

		foreach (var dbScenarioPointPosition in dbs)
		{
			var dbMeasurementGroupValues = db.ScenarioPointPositionMeasurmentGroupValues.Where(x => x.ScenarioPointPositionId == dbScenarioPointPosition.ID);
			db.ScenarioPointPositionMeasurmentGroupValues.RemoveRange(dbMeasurementGroupValues);
		}

		db.ScenarioPointPositions.RemoveRange(dbs);
	}

	public static void DeleteScenarioSimulationSetMeasurementGroup(this CoreDbContext db, ScenarioSimulationSetMeasurementGroup group)
	{
		var dbGroup = db.ScenarioSimulationSetMeasurementGroups.Single(x => x.ID == group.ID);

		db.ScenarioSimulationSetMeasurementGroups.Remove(dbGroup);

		// Values are matched by measurement group and by the simulation set reached through
		// position and point. This way the same group used in other sets keeps its values.
		var dbMeasurementGroupValues = db.ScenarioPointPositionMeasurmentGroupValues
			.Where(x => x.ScenarioMeasurementGroupId == group.ScenarioMeasurementGroupId
			&& x.ScenarioPointPosition.ScenarioPoint.ScenarioSimulationSetId == group.ScenarioSimulationSetId);
		db.ScenarioPointPositionMeasurmentGroupValues.RemoveRange(dbMeasurementGroupValues);
	}
}
