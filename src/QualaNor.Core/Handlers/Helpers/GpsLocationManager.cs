/*
 * Remembers the newest located GPS reading seen in a batch and stamps later location-less
 * measurements with its position while that reading is still fresh. ProcessMeasurements first
 * scans a batch for its latest located GPS reading and stores it as instance state. It then asks
 * GetCurrentLocation, which drops a reading that has expired or has NaN coordinates, and fills in
 * only the measurements whose location is null. Because the stored reading outlives each call, a
 * batch without GPS data reuses the one from an earlier batch.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Providers;
using QualaNor.SensorTypes.Models;
using QualaNor.TableStorage;

namespace QualaNor.Core.Handlers.Helpers;

public class GpsLocationManagerConfig
{
    /// <summary>
    /// Default ten-second window: a stored reading whose timestamp is further than this before now
    /// is ignored.
    /// </summary>
    public TimeSpan GpsLocationExpirationPeriod { get; set; } =
        TimeSpan.FromSeconds(10);
}

/// <summary>
/// Keeps the last GPS location of a sensor and tags measurements without location with it.
/// </summary>
public class GpsLocationManager
{
    private readonly GpsLocationManagerConfig options;
    /// <summary>
    /// Replaced by the latest located reading of each batch that has one, even if it is older than
    /// the reading held, and never cleared, so expiry is checked only when reading it.
    /// </summary>
    private IGpsMeasurement currentMeasurement;

    public GpsLocationManager() : this(new GpsLocationManagerConfig())
    {
    }

    public GpsLocationManager(IOptions<GpsLocationManagerConfig> optionsAccessor) : this(optionsAccessor.Value)
    {
    }

    public GpsLocationManager(GpsLocationManagerConfig options)
    {
        this.options = options;
    }

    public void ProcessMeasurements(IEnumerable<IStorageEntity> storageEntities)
    {
        if (storageEntities == null)
        {
            return;
        }

        IGpsMeasurement lastGpsMeasurement = null;
        var measurementsWithoutLocation = new List<Measurement>();

        foreach (var storageEntity in storageEntities)
        {
            // GPS entities without a location fall through to the else branch and are tagged like
            // any other Measurement.
            if (storageEntity is IGpsMeasurement gpsMeasurement && gpsMeasurement.Location != null)
            {
                // Keeps the greatest timestamp; on equal timestamps the first one seen wins.
                if (lastGpsMeasurement == null || gpsMeasurement.Timestamp > lastGpsMeasurement.Timestamp)
                {
                    lastGpsMeasurement = gpsMeasurement;
                }
            }
            else if (storageEntity is Measurement measurement)
            {
                //Collect measurements that should be tagged with location
                measurementsWithoutLocation.Add(measurement);
            }
        }

        if (lastGpsMeasurement != null)
        {
            //Remember last gps measurement
            currentMeasurement = lastGpsMeasurement;
        }

        // This return comes after the stored reading is updated, so a batch holding only GPS data
        // still refreshes the state.
        if (measurementsWithoutLocation.Count == 0)
        {
            return;
        }

        var location = GetCurrentLocation();
        if (location == null)
        {
            return;
        }

        foreach (var measurementWithoutLocation in measurementsWithoutLocation)
        {
            if (measurementWithoutLocation.Location == null)
            {
                measurementWithoutLocation.Location = location;
            }
        }
    }

    /// <summary>
    /// Returns null when no valid, unexpired location is known, as location is best effort
    /// </summary>
    public GpsLocation? GetCurrentLocation()
    {
        GpsLocation? location = null;

        if (currentMeasurement?.Location != null && !double.IsNaN(currentMeasurement.Location.Latitude) && !double.IsNaN(currentMeasurement.Location.Longitude))
        {
            // DateTime subtraction ignores DateTimeKind, so timestamps must be UTC for the age to
            // be right; e.g. a reading stamped 12 s ago with the 10 s default is expired and null
            // is returned.
            var age = DateTime.UtcNow - currentMeasurement.Timestamp;
            var isExpired = age > options.GpsLocationExpirationPeriod;

            if (!isExpired)
            {
                location = currentMeasurement?.Location;
            }
        }

        return location;
    }
}
