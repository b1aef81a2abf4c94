/*
 * Collects a fixed number of measurements from a telemetry record for one calibration region and
 * averages their RSSI. Calibrate subscribes to current-measurement changes, reports progress and
 * finishes after ten readings. Reset clears the result.
 */
using Sylenix.CS.Models;
using QualaNor.Providers;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BraviTra.ViewModels;

public class RssiRegionCalibrationViewModel : NotifyPropertyChanged
{
  public const int REQUIRED_MEASUREMENT_COUNT = 10;
  double progress;
  bool isCalibrating;
  System.Collections.Generic.IReadOnlyCollection<Measurement>? measurements;

  public RssiRegionCalibrationViewModel()
  {
  }

  public double Progress
  {
    get => progress;
    set => SetProperty(ref progress, value);
  }

  public bool IsCalibrating
  {
    get => isCalibrating;
    set => SetProperty(ref isCalibrating, value);
  }

  /// <summary>
  /// Null before calibration. Readings without RSSI are skipped, and the average is null if none of
  /// them has a value.
  /// </summary>
  public double? AverageRssi => measurements?.Where(m => m.Info.Rssi is not null)
    .Average(m => m.Info.Rssi);

  public void Reset()
  {
    measurements = null;
    SendPropertyChanged(nameof(AverageRssi));
    Progress = 0;
  }

  public async Task Calibrate(TelemetryDiagnosticsRecord record)
  {
    var tcs = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
    var m = new System.Collections.Generic.List<Measurement>();

    void onCurrentMeasurementChanged()
    {
      m.Add(record.CurrentMeasurement!);
      // For example, the fourth reading gives 4 / 10 = 0.4, and the tenth reaches 1 and completes
      // the task.
      Progress = ((double)m.Count) / REQUIRED_MEASUREMENT_COUNT;
      if (Progress >= 1)
      {
        _ = tcs.TrySetResult(null);
      }
    }

    try
    {
      IsCalibrating = true;
      record.AttachPropertyChanged<TelemetryDiagnosticsRecord>(r => r.CurrentMeasurement!, onCurrentMeasurementChanged, false);
      // RunContinuationsAsynchronously keeps the rest of this method off the thread that raised
      // the change. The finally block detaches the handler even if the wait fails.
      _ = await tcs.Task.ConfigureAwait(false);
      measurements = m;
      SendPropertyChanged(nameof(AverageRssi));
    }
    finally
    {
      record.DetachPropertyChanged<TelemetryDiagnosticsRecord>(r => r.CurrentMeasurement!, onCurrentMeasurementChanged, false);
      IsCalibrating = false;
    }
  }
}
