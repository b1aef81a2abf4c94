/*
 * Turns calibration results into DoseLink calibration sessions as a query projection, so nothing
 * runs until the caller enumerates the result.
 */
using Gemini.DoseLink.Shared.Models;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Modules.DoseLink.Helpers;

public class CalibrationMapper
{
	public IQueryable<CalibrationSession> MapToCalibrationSessions(IQueryable<CalibrationResult> calibrationResults)
	{
		return calibrationResults.Select(
			c => new CalibrationSession()
			{
				DateStarted = c.Timestamp,
				DateCompleted = c.Timestamp,
				PassOrFail = c.State == RoutineTestResultState.InProgress ? null : c.State == RoutineTestResultState.Passed,
				SensorDbEntity = new SensorDbEntity() { SerialNo = c.Asset.SerialNo, DosimeterType = c.Asset.AssetType.Name }
			});
	}
}
