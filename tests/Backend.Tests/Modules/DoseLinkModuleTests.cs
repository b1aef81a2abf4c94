/*
 * Checks that CalibrationMapper turns calibration results into calibration sessions. A Passed
 * result gives PassOrFail true, Failed gives false and InProgress gives null. Each session takes
 * its DateStarted from the result's Timestamp, and the asset's serial number and type name become
 * the sensor's SerialNo and DosimeterType.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.DoseLink.Helpers;
using QualaNor.SensorTypes.RadioactiveSource;
using Xunit;

namespace Backend.Tests.Modules;

public class DoseLinkModuleTests
{
    [Fact]
    public void Calibration_results_become_sessions_that_pass_fail_or_are_undecided()
    {
        var asset = new CustomAsset { SerialNo = "EPD-17", AssetType = new RadioactiveSourceType { Name = "EPD Mk2" } };
        var at = new DateTimeOffset(2025, 3, 1, 9, 0, 0, TimeSpan.Zero);
        // Three results in this order share one asset and one timestamp.
        var results = new[] { RoutineTestResultState.Passed, RoutineTestResultState.Failed, RoutineTestResultState.InProgress }
            .Select(state => new CalibrationResult { Asset = asset, State = state, Timestamp = at });

        // AsQueryable wraps the in-memory results, since the mapper takes an IQueryable.
        var sessions = new CalibrationMapper().MapToCalibrationSessions(results.AsQueryable()).ToArray();

        // The results map in order, so the states line up with true, false and null.
        Assert.Equal(new bool?[] { true, false, null }, sessions.Select(m => m.PassOrFail));
        Assert.All(sessions, m =>
        {
            Assert.Equal(at, m.DateStarted);
            Assert.Equal("EPD-17", m.SensorDbEntity.SerialNo);
            Assert.Equal("EPD Mk2", m.SensorDbEntity.DosimeterType);
        });
    }
}
