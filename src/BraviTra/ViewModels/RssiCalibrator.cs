/*
 * Feeds Bluetooth measurements into the base telemetry diagnoser for RSSI calibration. A dedicated
 * telemetry wrapper over the given reader raises measurements, and only sensor types that support
 * Bluetooth issue return are passed on. Each sensor is tracked with an RSSI diagnostics record.
 */
using Sylenix.IO.Bluetooth;
using Sylenix.Telemetry;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.Ports;
using BraviTra.Telemetry;
using QualaNor.SensorTypes;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BraviTra.ViewModels;

public class RssiCalibrator : Abstractions.TelemetryDiagnoserBase
{
  readonly TelemetryWrapper telemetryWrapper;

  public RssiCalibrator(BluetoothReader bluetoothReader)
  {
    telemetryWrapper = new TelemetryWrapper(bluetoothReader, AppState.Instance, Settings.Instance, true);
    telemetryWrapper.MeasurementReceived += Receiver_MeasurementReceived;
  }

  static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<RssiCalibrator>();

  public override void Dispose()
  {
    var deviceSelector = ServiceLocator.ServiceProvider.GetService<ComPortDeviceSelector>()!;
    // Teardown runs on a background task, so Dispose returns at once and errors are logged instead
    // of thrown.
    _ = Task.Run(async () =>
    {
      try
      {
        // The receiver is stopped only when the device selector is not using the same receiver, so
        // ending calibration leaves a receiver shared with the selector running.
        if (deviceSelector.TelemetryWrapper?.TelemetryReceiver != telemetryWrapper.TelemetryReceiver)
        {
          await telemetryWrapper.TelemetryReceiver.StopReceiving(CancellationToken.None).ConfigureAwait(false);
        }

        telemetryWrapper.MeasurementReceived -= Receiver_MeasurementReceived;
        telemetryWrapper.Dispose();
      }
      catch (Exception er)
      {
        log.Error(m => m("An error occurred when disposing the telemetry wrapper for '{0}'.", telemetryWrapper.DisplayName), er);
      }
    });

    base.Dispose();
  }

  protected override TelemetryDiagnosticsRecord CreateDiagnosticRecord(QualaNor.SensorTypes.SensorType sensorType, string serialNo)
  {
    return new RssiDiagnosticsRecord(sensorType, serialNo);
  }

  void Receiver_MeasurementReceived(object? sender, QualaNor.Providers.MeasurementReceivedEventArgs e)
  {
    if (e.SensorType.IsBluetoothIssueReturnSupported())
    {
      OnMeasurementsReceived(e);
    }
  }
}
