/*
 * Drives RSSI calibration for a selected sensor. Two region calibrations collect contact and
 * one-meter readings, and their averages form a filter configuration. UpdateRssiCalculator applies
 * that configuration to the selected record for preview, while ApplyCalibration stores it in the
 * settings.
 */
using Sylenix.CS.Models;
using Sylenix.IO.Bluetooth;
using Sylenix.Linq;
using BraviTra.Core;
using System;
using System.Linq;

namespace BraviTra.ViewModels;

public class RssiCalibrationViewModel : NotifyPropertyChanged, IDisposable
{
  private RssiDiagnosticsRecord? selectedSensor;

  public RssiCalibrationViewModel(Sylenix.IO.Bluetooth.BluetoothReader bluetoothReader)
  {
    RssiCalibrator = new RssiCalibrator(bluetoothReader);
    ContactCalibration = new RssiRegionCalibrationViewModel();
    OneMeterCalibration = new RssiRegionCalibrationViewModel();
  }

  public void Dispose()
  {
    RssiCalibrator.Dispose();
  }

  public RssiCalibrator RssiCalibrator { get; }

  public RssiRegionCalibrationViewModel ContactCalibration { get; }

  public RssiRegionCalibrationViewModel OneMeterCalibration { get; }

  public RssiDiagnosticsRecord? SelectedSensor
  {
    get => selectedSensor;
    set => SetProperty(ref selectedSensor, value);
  }

  public void Reset()
  {
    SelectedSensor = null;

    ContactCalibration.Reset();
    OneMeterCalibration.Reset();
  }

  public void UpdateRssiCalculator()
  {
    var newRssiConfiguration = GetConfiguration();

    // SelectedSensor must be set before this call, or it throws.
    SelectedSensor!.RssiDistanceCalculator = new RssiDistanceCalculator(newRssiConfiguration);
  }

  public void ApplyCalibration()
  {
    var newRssiConfiguration = GetConfiguration();

    // Works on a copy of the stored list and assigns it back at the end, so the settings setter
    // always receives a new list.
    var existingRssiConfigurations = Settings.Instance.RssiConfigurations?.ToList() ?? new();


    // An existing entry for the same sensor type is replaced at its position, which keeps the list
    // order; otherwise the configuration is appended.
    if (existingRssiConfigurations.Any(m => m.SensorTypeId == newRssiConfiguration.SensorTypeId, out var existingRssiConfiguration))
    {
      var index = existingRssiConfigurations.IndexOf(existingRssiConfiguration);
      existingRssiConfigurations[index] = newRssiConfiguration;
    }
    else
    {
      existingRssiConfigurations.Add(newRssiConfiguration);
    }

    Settings.Instance.RssiConfigurations = existingRssiConfigurations;
  }

  RssiFilterConfiguration GetConfiguration()
  {
    // Default is returned unless both averages exist. The int casts truncate toward zero, so an
    // average of -61.7 becomes -61.
    var configuration = RssiFilterConfiguration.Default;

    if (ContactCalibration.AverageRssi is not null)
    {
      if (OneMeterCalibration.AverageRssi is not null)
      {
        configuration = new RssiFilterConfiguration
        {
          SensorTypeId = SelectedSensor!.SensorType.ID,
          ContactPowerLevel = (int)ContactCalibration.AverageRssi,
          OneMeterPowerLevel = (int)OneMeterCalibration.AverageRssi
        };
      }
    }

    return configuration;
  }
}
