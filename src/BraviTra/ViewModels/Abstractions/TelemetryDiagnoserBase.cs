/*
 * Keeps one diagnostics record per sensor type and serial number and feeds each incoming
 * measurement batch to it. Subclasses pass event data to OnMeasurementsReceived. There, a batch
 * that passes the shared telemetry filter finds or creates its record through the overridable
 * CreateDiagnosticRecord and hands over only its newest measurement. Dispose releases every record
 * in the collection.
 */
using System;
using Sylenix.CS.Models;
using Sylenix.Linq;
using Sylenix.Logging;
using Sylenix.Telemetry;
using BraviTra.Telemetry;
using QualaNor.Providers;
using Microsoft.Extensions.Logging;
using QualaNor.SensorTypes;
using System.Linq;

namespace BraviTra.ViewModels.Abstractions;

public abstract class TelemetryDiagnoserBase : NotifyPropertyChanged, IDisposable
{
    private static ILogger log => LogHelper.GetLogger<TelemetryDiagnoserBase>();

    protected TelemetryDiagnoserBase()
    {
        TelemetryDiagnostics = new GuiObservableCollection<TelemetryDiagnosticsRecord>();
    }

    public virtual void Dispose()
    {
        foreach (var record in TelemetryDiagnostics)
            record.Dispose();
    }

    public GuiObservableCollection<TelemetryDiagnosticsRecord> TelemetryDiagnostics { get; }

    protected void OnMeasurementsReceived(MeasurementReceivedEventArgs e)
    {
        // Batches without a sensor type are dropped, since records are keyed on its ID.
        if (e.SensorType == null)
        {
            return;
        }

        // With no filter set, every batch passes; the filter is always called with a null sender.
        if (TelemetryUtilities.Filter == null || TelemetryUtilities.Filter(null, e))
        {

            if (!TelemetryDiagnostics.Any(m => m.SensorType?.ID == e.SensorType.ID && m.SerialNo == e.SerialNo, out var diagnosticsRecord)) 
            {
                diagnosticsRecord = CreateDiagnosticRecord(e.SensorType, e.SerialNo);
                TelemetryDiagnostics.Add(diagnosticsRecord);
            }

            // Sorting by timestamp and taking the last item gives the newest reading; an empty
            // Measurements list would throw here.
            var lastMeasurement = e.Measurements.OrderBy(m => m.Timestamp).Last();

            diagnosticsRecord.Update(lastMeasurement);
        }
    }

    protected virtual TelemetryDiagnosticsRecord CreateDiagnosticRecord(SensorType sensorType, string serialNo)
    {
        return new TelemetryDiagnosticsRecord(sensorType, serialNo);
    }
}
