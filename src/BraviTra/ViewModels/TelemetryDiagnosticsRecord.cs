/*
 * Tracks live telemetry for one sensor: the latest measurement, the gap between the last two, a
 * count, the averaged RSSI, whether the sensor passes the signal filter, and a raw and a smoothed
 * signal region. Update drives all of these. The average comes from a helper looked up by sensor
 * type and serial, and the smoothed region comes back from a RegionSmoother through a
 * property-changed subscription that Dispose removes. The settable properties raise change
 * notifications for bindings.
 */
using System;
using Sylenix.CS.Models;
using Sylenix.IO.Bluetooth;
using QualaNor.SensorTypes;
using QualaNor.Providers;
using QualaNor.Client.Shared.Enums;
using BraviTra.Core;
using BraviTra.Telemetry;
using BraviTra.Telemetry.Concurrency;
using BraviTra.Telemetry.RssiAveraging;
using System.Linq;

namespace BraviTra.ViewModels;

public class TelemetryDiagnosticsRecord : NotifyPropertyChanged, IDisposable
{
    public ThreadSafeCounter MeasurementCounter { get; } = new ThreadSafeCounter();

    private readonly RssiAverageHelper averageHelper;
    private readonly RegionSmoother regionSmoother;

    private Measurement currentMeasurement;
    private TimeSpan? updateInterval;
    private bool isInTelemetryRange;
    private double rssiAverage;
    private RssiRegion currentRegion;
    private RssiRegion smoothedRegion;

    public TelemetryDiagnosticsRecord(SensorType sensorType, string serialNo)
    {
        SensorType = sensorType;
        SerialNo = serialNo;

        // SensorType.ID is read here, so a null sensor type throws during construction.
        averageHelper = RssiAverageDictionary.Current.GetHelper(SensorType.ID, serialNo);
        regionSmoother = new RegionSmoother();
        regionSmoother.AttachPropertyChanged<RegionSmoother>(m => m.CurrentRegion, OnRegionSmootherCurrentRegionChanged);
    }

    public void Dispose()
    {
        regionSmoother.DetachPropertyChanged<RegionSmoother>(m => m.CurrentRegion, OnRegionSmootherCurrentRegionChanged);
        regionSmoother.Dispose();
    }

    public string SerialNo { get; }
    public SensorType SensorType { get; }
    public Measurement CurrentMeasurement { get => currentMeasurement; private set => SetProperty(ref currentMeasurement, value); }
    public bool IsInTelemetryRange { get => isInTelemetryRange; private set => SetProperty(ref isInTelemetryRange, value); }
    public double RssiAverage { get => rssiAverage; private set => SetProperty(ref rssiAverage, value); }

    public string FullName => $"{SensorType?.Name}/{SerialNo}";
    public TimeSpan? UpdateInterval { get => updateInterval; private set => SetProperty(ref updateInterval, value); }
    public RssiRegion CurrentRegion { get => currentRegion; private set => SetProperty(ref currentRegion, value); }
    public RssiRegion SmoothedRegion { get => smoothedRegion; private set => SetProperty(ref smoothedRegion, value); }

    public void Update(Measurement newMeasurement)
    {
        var prev = CurrentMeasurement;
        // The first measurement leaves UpdateInterval null; after that, timestamps 10:00:00 and
        // 10:00:02 give 2 seconds.
        if (prev != null)
            UpdateInterval = newMeasurement.Timestamp - prev.Timestamp;

        CurrentMeasurement = newMeasurement;

        MeasurementCounter.Increment();

        // A reading without RSSI still updates the measurement and the count but leaves average,
        // range and regions as they were.
        if (newMeasurement.Info.Rssi.HasValue)
        {
            var newRssiAverage = averageHelper.GetAverageRssi();
            RssiAverage = newRssiAverage;

            // With filter mode None every sensor counts as in range; otherwise the average must be
            // at or below the setting, so a setting of -80 accepts -85 and rejects -70.
            IsInTelemetryRange =
                Settings.Instance.TelemetryFilterMode == TelemetryFilterMode.None
                || newRssiAverage <= Settings.Instance.TelemetrySignalStrengthFilter;

            // Only the first configuration is used; a null or empty list falls back to the
            // default.
            var rssiConfiguration = Settings.Instance.RssiConfigurations?.FirstOrDefault()
                                     ?? RssiFilterConfiguration.Default;
            var calculator = new RssiDistanceCalculator(rssiConfiguration);

            // The raw region comes from this single reading, not from the average; the smoother
            // then decides SmoothedRegion.
            CurrentRegion = calculator.GetRegion(newMeasurement.Info.Rssi.Value);
            regionSmoother.NewAdvertisement(CurrentRegion);
        }
    }
    private void OnRegionSmootherCurrentRegionChanged(RegionSmoother regionSmoother, System.ComponentModel.PropertyChangedEventArgs args)
    {
        SmoothedRegion = regionSmoother.CurrentRegion;
    }

    protected override void SendPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
    {
        base.SendPropertyChanged(propertyName);

        // FullName is built from SensorType and SerialNo, so a change notice for either is
        // repeated for FullName.
        if (propertyName == nameof(SensorType) || propertyName == nameof(SerialNo))
            SendPropertyChanged(nameof(FullName));
    }
}
