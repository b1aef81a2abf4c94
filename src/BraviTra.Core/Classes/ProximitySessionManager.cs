/*
 * Keeps the proximity session state in the shared AppState record, which holds a telemetry session
 * and a list of sensor-name to measurement pairs. Each change builds a new record and assigns it
 * to AppState. The existing pairs collection is carried over by reference, so stored measurements
 * survive a session update and are changed in place.
 */
using QualaNor.Providers;
using BraviTra.Core.ViewModels.Abstractions;
using BraviTra.Core.ViewModels.Server;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QualaNor.SensorTypes;

namespace BraviTra.Core.Classes;

public class ProximitySessionManager
{
    public void UpdateStoredSession(TelemetrySession session)
    {
        var currentRecord = AppState.Instance.CurrentSessionRecord;
        
        // If no record exists yet, an empty pairs collection is started, so the first call stores
        // just the session.
        var newRecord = new ProximitySessionRecord
        {
            MeasurementPairs = currentRecord?.MeasurementPairs ?? new ObservableCollection<KeyValuePair<string, Measurement>>(),
            TelemetrySession = session
        };

        AppState.Instance.CurrentSessionRecord = newRecord;
    }

    public TelemetrySession GetSessionFromStorage()
    {
       return AppState.Instance.CurrentSessionRecord?.TelemetrySession;
    }

    /// <summary>
    /// Pairs are keyed by the sensor's FullName, and the first stored pair for that name wins.
    /// Otherwise the row's current measurement is stored and returned. For example, a second call
    /// for the same sensor returns the first stored measurement even if the row's measurement has
    /// changed since.
    /// </summary>
    public static Measurement AddOrGetStoredMeasurementForRow(MonitoringRowViewModel row)
    {
        Measurement mRow;

        if (AppState.Instance.CurrentSessionRecord is not null
            && AppState.Instance.CurrentSessionRecord.MeasurementPairs.Any(m => m.Key == row.Sensor.FullName))
        {
            mRow = AppState.Instance.CurrentSessionRecord?.MeasurementPairs.FirstOrDefault(m => m.Key == row.Sensor.FullName).Value;
        }
        else
        {
            mRow = row.CurrentMeasurement;

            var oldRecord = AppState.Instance.CurrentSessionRecord;

            var newRecord = new ProximitySessionRecord
            {
                MeasurementPairs = oldRecord?.MeasurementPairs ?? new ObservableCollection<KeyValuePair<string, Measurement>>(),
                TelemetrySession = oldRecord?.TelemetrySession
            };

            // Adds to the collection shared with the old record, so any holder of that collection
            // also sees the new pair.
            newRecord.MeasurementPairs.Add(new(row.Sensor.FullName, mRow));

            AppState.Instance.CurrentSessionRecord = newRecord;
        }

        return mRow;
    }

    public static void ClearStoredMeasurementForRow(MonitoringRowViewModel row)
    {
        if (AppState.Instance.CurrentSessionRecord != null
            && AppState.Instance.CurrentSessionRecord.MeasurementPairs.Any(m => m.Key == row.Sensor.FullName))
        {
            var oldRecord = AppState.Instance.CurrentSessionRecord;

            var newRecord = new ProximitySessionRecord
            {
                MeasurementPairs = oldRecord?.MeasurementPairs ?? new ObservableCollection<KeyValuePair<string, Measurement>>(),
                TelemetrySession = oldRecord?.TelemetrySession
            };

            // The guard above ensures a matching pair exists, and only the first pair with that
            // name is removed.
            newRecord.MeasurementPairs.Remove(newRecord.MeasurementPairs.FirstOrDefault(m => m.Key == row.Sensor.FullName));

            AppState.Instance.CurrentSessionRecord = newRecord;
        }
    }

    public void ClearStoredSession()
    {
        AppState.Instance.CurrentSessionRecord = null;
    }
}

public class ProximitySessionRecord
{
    public ProximitySessionRecord()
    {
        this.MeasurementPairs = new ObservableCollection<KeyValuePair<string, Measurement>>();
    }

    public TelemetrySession TelemetrySession { get; set; }
    public ObservableCollection<KeyValuePair<string, Measurement>> MeasurementPairs { get; set; }
}
