/*
 * Rewrites incoming measurement packets while a simulation run is stored. Process loads that run
 * with its set and chooses a path by the set's type. A scenario set goes to ProcessScenario, which
 * interpolates point positions and group values between the two timeline points around the elapsed
 * run time. It then sums them into measurement properties, with a distance falloff around each
 * point. Any other set applies the sensor's enabled measurement configurations to properties of
 * the same name, found through reflection.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

using QualaNor.Core.Authentication;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Providers;
using QualaNor.SensorTypes.Models;
using QualaNor.TableStorage;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QualaNor.Modules.Simulation;

/// <summary>
/// Handles the data sets relating to the <see cref="SimulationSet"/> objects.
/// </summary>
public class SimulationHandler : ISimulationProvider
{
    #region Methods

    /// <inheritdoc/>
    public void Process(MeasurementPacket packet, CoreDbContext db)
    {
        // SingleOrDefault allows at most one stored run; a second row makes it throw. AsNoTracking
        // keeps the loaded run and set detached from the context.
        SimulationRun? activeSimulationSetRun = db.SimulationRuns
             .AsNoTracking()
            .Include(x => x.SimulationSet)
            .SingleOrDefault();

        if (activeSimulationSetRun?.SimulationSet is ScenarioSimulationSet scenarioSimulationSet)
        {
            ProcessScenario(scenarioSimulationSet, packet, activeSimulationSetRun, db);
            return;
        }

        // Reached only for sets that are not scenario sets; with no run, the packet is left
        // unchanged.
        if (activeSimulationSetRun?.SimulationSet is not null)
        {
            // Collects the enabled measurement models of every configuration for this sensor in
            // the active set into one flat array.
            SimulationMeasurementConfig[] simulationMeasurementsModels = db.SimulationSensorConfigurations
                .Where(x => x.SensorId == packet.SensorID && x.SimulationSetId == activeSimulationSetRun.SimulationSet.ID)
                .SelectMany(x => x.MeasurementModels.Where(x => x.IsEnabled))
                .ToArray();

            // With no enabled models the measurements are neither changed nor flagged as
            // simulated.
            if (simulationMeasurementsModels.Length != 0)
            {
                // Cast throws InvalidCastException if any packet item is not a Measurement.
                IEnumerable<Measurement> measurements = packet.Measurements.Cast<Measurement>();

                foreach (Measurement measurement in measurements)
                {
                    measurement.Kind |= MeasurementKind.Simulated;

                    foreach (SimulationMeasurementConfig config in simulationMeasurementsModels)
                    {
                        if (config.Mode == Core.DbModels.Simulation.SimulationMode.Random)
                        {
                            // This call runs only for its effect on config before GetValue below.
                            config.GetRandom();
                        }
                        else if (config.Mode == Core.DbModels.Simulation.SimulationMode.Step)
                        {
                            // The config is attached so that its advanced step is saved right away
                            // and the next packet continues from the new state. It is then
                            // detached so the context stops tracking it. With several measurements
                            // in one packet, the step advances once per measurement.
                            EntityEntry<SimulationMeasurementConfig> entry = db.Entry(config);
                            entry.Entity.Step();
                            entry.State = EntityState.Modified;
                            _ = db.SaveChanges();
                            entry.State = EntityState.Detached;
                        }

                        // A config whose property name does not exist on the measurement type is
                        // skipped. When two configs name the same property, the later one in the
                        // array wins.
                        PropertyInfo property = measurement.GetType().GetProperty(config.PropertyName);

                        if (property != default)
                        {
                            object value = config.GetValue();
                            property.SetValue(measurement, value);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Processes the given measurement packet, simulating scenario-based measurements if applicable.
    /// </summary>
    /// <param name="scenarioSimulationSet">
    /// A <see cref="ScenarioSimulationSet"/> object.
    /// </param>
    /// <param name="packet">
    /// The packet that was received and will be processed.
    /// </param>
    /// <param name="activeSimulationSetRun">
    /// The currently active <see cref="SimulationRun"/>.
    /// </param>
    /// <param name="db">
    /// The <see cref="CoreDbContext"/> to use when performing the operation.
    /// </param>
    public void ProcessScenario(ScenarioSimulationSet scenarioSimulationSet, MeasurementPacket packet,
        SimulationRun activeSimulationSetRun, CoreDbContext db)
    {
        IEnumerable<Measurement> measurements = packet.Measurements.Cast<Measurement>();
        Sensor sensor = db.Sensors.Single(x => x.ID == packet.SensorID);
        // Elapsed run time excludes pauses; for example, a run started 10 minutes ago with 2
        // minutes paused gives 8 minutes.
        TimeSpan elapsedTime = DateTime.UtcNow - activeSimulationSetRun.StartTime - activeSimulationSetRun.GetTimeSpentPaused();
        List<ScenarioTimelinePoint> scenarioTimelinePoints = db.ScenarioTimelinePoints
            .Where(x => x.ScenarioSimulationSetId == scenarioSimulationSet.ID)
            .ToList();
        List<ScenarioPoint> scenarioPoints = db.ScenarioPoints
            .Where(x => x.ScenarioSimulationSetId == scenarioSimulationSet.ID)
            .ToList();
        // Previous is the latest timeline point at or before the elapsed time, and next is the
        // earliest strictly after it, so the two can differ only across that boundary.
        ScenarioTimelinePoint? previousTimelinePoint = scenarioTimelinePoints
            .Where(x => x.Timestamp <= elapsedTime)
            .OrderByDescending(x => x.Timestamp)
            .FirstOrDefault();
        ScenarioTimelinePoint? nextTimelinePoint = scenarioTimelinePoints
            .Where(x => x.Timestamp > elapsedTime)
            .OrderBy(x => x.Timestamp)
            .FirstOrDefault();

        // With no timeline points for the set, measurements are left unchanged.
        if (nextTimelinePoint is null && previousTimelinePoint is null)
        {
            return;
        }

        // Before the first point or after the last, both variables point to the same timeline
        // point. The ratio is then 0, and that point's positions and values are held.
        nextTimelinePoint ??= previousTimelinePoint;
        previousTimelinePoint ??= nextTimelinePoint;

        // Ratio is the fraction of the way from previous to next, in [0, 1); for example, points
        // at 60 s and 120 s with 90 s elapsed give 0.5.
        double ratio = nextTimelinePoint == previousTimelinePoint
            ? 0
            : (elapsedTime - previousTimelinePoint.Timestamp).TotalSeconds / (nextTimelinePoint.Timestamp - previousTimelinePoint.Timestamp).TotalSeconds;

        foreach (Measurement measurement in measurements)
        {
            // Static sensors use their stored location; others use the measurement's own location.
            // A measurement with neither is skipped and not flagged as simulated.
            GpsLocation? sensorLocation = sensor.IsStatic ? sensor.StaticLocation : measurement.Location;

            if (sensorLocation is null)
            {
                continue;
            }

            Dictionary<string, double> calculatedValues = new(); // Key is a measurement property name. This accumulates values from all scenario points within range of the sensor that have a measurement group containing the property.
            Type measurementType = measurement.GetType();

            foreach (ScenarioPoint scenarioPoint in scenarioPoints)
            {
                // Single requires each scenario point to have exactly one position on each of the
                // two timeline points; otherwise the whole call throws.
                ScenarioPointPosition previousPosition = db.ScenarioPointPositions.Single(x => x.TimelinePointId == previousTimelinePoint.ID && x.ScenarioPointId == scenarioPoint.ID);
                ScenarioPointPosition nextPosition = db.ScenarioPointPositions.Single(x => x.TimelinePointId == nextTimelinePoint.ID && x.ScenarioPointId == scenarioPoint.ID);

                // USE CASE: Players need to be able to select sensor sets that use GPS locations and how those gps location sets behave with measurements over time.
                scenarioPoint.Location = new GpsLocation()
                {
                    Latitude = (previousPosition.Position.Latitude * (1 - ratio)) + (nextPosition.Position.Latitude * ratio),
                    Longitude = (previousPosition.Position.Longitude * (1 - ratio)) + (nextPosition.Position.Longitude * ratio)
                };

                // This distance to the interpolated point location drives the falloff applied to
                // every value from this point.
                double distance = GpsLocationCalculator.GetDistanceInKilometers(sensorLocation, scenarioPoint.Location);
                // These are deferred queries, so the database is queried again on each enumeration
                // and on each Single call below.
                IQueryable<ScenarioPointPositionMeasurmentGroupValue> previousValues = db.ScenarioPointPositionMeasurmentGroupValues
                    .Where(x => x.ScenarioPointPositionId == previousPosition.ID);
                IQueryable<ScenarioPointPositionMeasurmentGroupValue> nextValues = db.ScenarioPointPositionMeasurmentGroupValues
                    .Where(x => x.ScenarioPointPositionId == nextPosition.ID);

                foreach (ScenarioPointPositionMeasurmentGroupValue previousValue in previousValues)
                {
                    // Single requires the next position to hold exactly one value for the same
                    // measurement group as the previous one.
                    ScenarioPointPositionMeasurmentGroupValue nextValue = nextValues.Single(x => x.ScenarioMeasurementGroupId == previousValue.ScenarioMeasurementGroupId);
                    // Linear interpolation; for example, 10 and 20 with ratio 0.25 give 12.5.
                    double value = (previousValue.Value * (1 - ratio)) + (nextValue.Value * ratio);
                    // Values whose group no longer exists add nothing.
                    ScenarioMeasurementGroup? measurementGroup = db.ScenarioMeasurementGroups
                        .SingleOrDefault(x => x.ID == previousValue.ScenarioMeasurementGroupId);

                    if (measurementGroup is not null)
                    {
                        // In limited mode the group affects only sensors listed in its
                        // references; other modes apply to all.
                        if (measurementGroup.SensorMode == ScenarioMeasurementGroupSensorMode.Limited)
                        {
                            // References are read per value, so a limited group is checked again
                            // for every scenario point and timeline value.
                            IQueryable<ScenarioMeasurementGroupSensorReference> references = db.ScenarioMeasurementGroupSensorReferences
                                .Where(x => x.ScenarioMeasurementGroupId == measurementGroup.ID);

                            // `continue` skips only this group value, and the loop moves on to the
                            // point's next value.
                            if (!references.Any(x => x.SensorId == sensor.ID))
                            {
                                continue;
                            }
                        }

                        // Measurands are matched on the sensor's AssetTypeId as the sensor type,
                        // so one group value can feed several measurement properties.
                        IQueryable<ScenarioMeasurementGroupMeasurand> measurands = db.ScenarioMeasurementGroupMeasurands
                            .Where(x => x.ScenarioMeasurementGroupId == previousValue.ScenarioMeasurementGroupId
                                && x.SensorTypeId == sensor.AssetTypeId);

                        foreach (ScenarioMeasurementGroupMeasurand measurand in measurands)
                        {
                            double finalValue = value;

                            // Within the hot zone radius the full value applies. Beyond it the
                            // value falls off with the square of distance over radius. For
                            // example, a 2 km radius at 5 km gives a divisor of 2.5, so the value
                            // is divided by 6.25. Past ten radii, such as 30 km, the contribution
                            // is 0.
                            if (distance > scenarioPoint.HotZoneRadiusKm)
                            {
                                double divisor = distance / scenarioPoint.HotZoneRadiusKm;

                                // USE CASE: Players deploy hundreds of sensors, including sensors that should not be impacted by a scenario point that's far away.
                                if (divisor > 10)
                                {
                                    finalValue = 0;
                                }
                                else
                                {
                                    finalValue = value / (divisor * divisor);
                                }
                            }

                            // Contributions from every scenario point and group that share a
                            // property name are added together, not averaged.
                            if (calculatedValues.ContainsKey(measurand.MeasurementPropertyName))
                            {
                                calculatedValues[measurand.MeasurementPropertyName] += finalValue;
                            }
                            else
                            {
                                calculatedValues[measurand.MeasurementPropertyName] = finalValue;
                            }
                        }
                    }
                }
            }

            // Only properties that exist on the measurement type are written, and only those
            // measurements get the simulated flag.
            foreach (KeyValuePair<string, double> kvp in calculatedValues)
            {
                PropertyInfo property = measurementType.GetProperty(kvp.Key);

                if (property is not null)
                {
                    if (!measurement.Kind.HasFlag(MeasurementKind.Simulated))
                    {
                        measurement.Kind |= MeasurementKind.Simulated;
                    }

                    property.SetValue(measurement, kvp.Value);
                }
            }
        }
    }

    #endregion Methods
}
