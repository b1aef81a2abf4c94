/*
 * Extends a telemetry diagnostics record with an RSSI distance calculator. It derives the RSSI
 * region and the approximate distance from the current measurement's RSSI.
 */
using Sylenix.IO.Bluetooth;
using BraviTra.Telemetry;
using QualaNor.SensorTypes;
using System.Runtime.CompilerServices;

namespace BraviTra.ViewModels;

public class RssiDiagnosticsRecord : TelemetryDiagnosticsRecord
{
  RssiDistanceCalculator rssiDistanceCalculator = null!;

  public RssiDiagnosticsRecord(SensorType sensorType, string serialNo) : base(sensorType, serialNo)
  {
  }

  public RssiDistanceCalculator RssiDistanceCalculator
  {
    get => rssiDistanceCalculator;
    set => SetProperty(ref rssiDistanceCalculator, value);
  }

  /// <summary>
  /// Falls back to RssiRegion.Other when no calculator is set or the current measurement has no
  /// RSSI. ApproximateDistance returns null in the same cases.
  /// </summary>
  public RssiRegion RssiRegion => RssiDistanceCalculator is not null && CurrentMeasurement?.Info.Rssi is not null
     ? RssiDistanceCalculator.GetRegion(CurrentMeasurement.Info.Rssi!.Value)
     : RssiRegion.Other;

  public Distance? ApproximateDistance => RssiDistanceCalculator is not null && CurrentMeasurement?.Info.Rssi is not null
    ? RssiDistanceCalculator.GetApproximateDistance(CurrentMeasurement.Info.Rssi!.Value)
    : null;

  protected override void SendPropertyChanged([CallerMemberName] string? propertyName = "")
  {
    base.SendPropertyChanged(propertyName);

    // Both derived values are computed on read, so their notifications must be raised whenever
    // either input, the measurement or the calculator, changes.
    if (propertyName == nameof(CurrentMeasurement))
    {
      SendPropertyChanged(nameof(RssiRegion));
      SendPropertyChanged(nameof(ApproximateDistance));
    }

    if (propertyName == nameof(RssiDistanceCalculator))
    {
      SendPropertyChanged(nameof(RssiRegion));
      SendPropertyChanged(nameof(ApproximateDistance));
    }
  }
}
