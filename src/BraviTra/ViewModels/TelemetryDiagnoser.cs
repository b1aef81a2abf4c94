/*
 * Subscribes to the static TelemetryUtilities.MeasurementReceived event and forwards only events
 * sent by an ITelemetryReceiver to the base handling.
 */
using Sylenix.Telemetry;
using BraviTra.Telemetry;
using BraviTra.ViewModels.Abstractions;
using QualaNor.Providers;

namespace BraviTra.ViewModels;

public class TelemetryDiagnoser : TelemetryDiagnoserBase
{
    public TelemetryDiagnoser()
    {
        TelemetryUtilities.MeasurementReceived += TelemetryUtilities_MeasurementReceived;
    }

    public override void Dispose()
    {
        // Unsubscribing matters, because otherwise the static event keeps this instance reachable.
        TelemetryUtilities.MeasurementReceived -= TelemetryUtilities_MeasurementReceived;

        base.Dispose();
    }

    private void TelemetryUtilities_MeasurementReceived(object sender, MeasurementReceivedEventArgs e)
    {
        if (sender is ITelemetryReceiver)
            OnMeasurementsReceived(e);
    }
}
