/*
 * Produces simulated measurements for one configured sensor on a background loop until it is
 * cancelled. Start creates a cancellation source, keeps it in a field, and runs the loop, which
 * reads the sensor's type once. Each pass then builds an empty measurement of that type, stamps it
 * with the current UTC time and flags it as simulated. It hands the measurement to a RootHandler
 * taken from a new service scope, then waits the configured interval. Stop only cancels the stored
 * source, so the loop ends at its next check.
 */
using Sylenix.Logging;

using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.Handlers;
using QualaNor.Providers;
using QualaNor.SensorTypes;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace QualaNor.Modules.Simulation;

/// <summary>
/// Handles the data sets relating to the <see cref="QualaNor.Core.DbModels.Simulation.SimulationSensorConfiguration"/>
/// objects.
/// </summary>
public class SensorSimulation
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SensorSimulation"/> class.
    /// </summary>
    /// <param name="sensorConfiguration">
    /// A <see cref="SimulationSensorConfiguration"/> object.
    /// </param>
    /// <param name="serviceScopeFactory">
    /// A <see cref="IServiceScopeFactory"/> object.
    /// </param>
    /// <param name="sensorTypeAccessor">
    /// A <see cref="ISensorTypeAccessor"/> object.
    /// </param>
    /// <exception cref="ArgumentException">
    /// The <paramref name="sensorConfiguration"/> is <c>null</c>.
    /// </exception>
    public SensorSimulation(SimulationSensorConfiguration sensorConfiguration,
        IServiceScopeFactory serviceScopeFactory, ISensorTypeAccessor sensorTypeAccessor)
    {
        // Only a null configuration is rejected here; the other two dependencies are stored as
        // given.
        this.sensorConfiguration = sensorConfiguration
            ?? throw new ArgumentException("The simulation sensor configuration must be provided.",
                nameof(sensorConfiguration));

        this.serviceScopeFactory = serviceScopeFactory;
        this.sensorTypeAccessor = sensorTypeAccessor;
    }

    #endregion Constructors

    #region Private Properties

    private static ILogger log => LogHelper.GetLogger<SensorSimulation>();

    #endregion Private Properties

    #region Public Methods

    /// <summary>
    /// Stops the simulation.
    /// </summary>
    public void Stop()
    {
        // Does nothing before Start has run or after the loop has cleared the field, because of
        // the null-conditional call.
        cancellationTokenSource?.Cancel();
    }


    /// <summary>
    /// Starts the simulation.
    /// </summary>
    public void Start()
    {
        cancellationTokenSource = new CancellationTokenSource();
        // The task is not awaited, so Start returns at once and any failure inside is only logged
        // by the catch at the end.
        _ = Task.Run(async () =>
        {
            try
            {
                using CancellationTokenSource cts = cancellationTokenSource;

                try
                {
                    cancellationTokenSource = cts;
                    using CoreDbContext db = new(AuthContext.FullSystemAccess);
                    // Single throws when no sensor has the configured ID; the outer catch logs
                    // that and no measurements are produced.
                    SensorType sensorType = db.Sensors.Single(x => x.ID == sensorConfiguration.SensorId).SensorType;
                    Type measurementType = sensorType.MeasurementType;

                    while (!cts.IsCancellationRequested)
                    {
                        // The measurement type needs a parameterless constructor and must derive
                        // from Measurement; otherwise the following assignment throws and the loop
                        // ends through the logged catch.
                        Measurement measurement = Activator.CreateInstance(measurementType) as Measurement;
                        measurement.Timestamp = DateTime.UtcNow;
                        measurement.Kind |= MeasurementKind.Simulated;
                        MeasurementReceivedEventArgs args = new(sensorType, [measurement]);


                        using IServiceScope scope = serviceScopeFactory.CreateScope();
                        // A new scope on every pass means scoped services used by the handler are
                        // created and disposed once per measurement.
                        RootHandler handler = scope.ServiceProvider.GetRequiredService<RootHandler>();
                        handler.ProcessMeasurements(sensorConfiguration.SensorId, args);
                        // With SuppressThrowing, cancelling during the wait completes the delay
                        // without an exception, so the while condition is checked again and the
                        // loop exits normally.
                        await Task.Delay(sensorConfiguration.Interval, cts.Token).ConfigureAwait(ConfigureAwaitOptions.SuppressThrowing);
                    }
                }
                finally
                {
                    // Clearing the field after the loop ends turns a later Stop into a no-op.
                    cancellationTokenSource = null;
                }
            }
            catch (Exception exception)
            {
                log.Error(m => m($"An error occurred when running the simulation for sensor with ID '{sensorConfiguration.SensorId}'."), exception);
            }
        });
    }

    #endregion Public Methods

    #region Private Fields

    private CancellationTokenSource cancellationTokenSource;
    private readonly ISensorTypeAccessor sensorTypeAccessor;
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly SimulationSensorConfiguration sensorConfiguration;

    #endregion Private Fields
}
