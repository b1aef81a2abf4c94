/*
 * Draws a bar sparkline of a monitoring row's measurement history, coloring each bar by where its
 * value sits against the row's thresholds. On load it subscribes to the log-scale setting and to
 * the history's MeasurementAdded event, then builds the whole chart. Each added measurement shifts
 * the oldest bar out and appends a new one. Unloaded detaches both handlers, so loads and unloads
 * must pair up.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Sylenix.CS.EventArguments;
using Sylenix.CS.Models;
using Microcharts;
using Microcharts.Forms;
using BraviTra.Core;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Abstractions;
using QualaNor.Providers;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.Units;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Entry = Microcharts.Entry;

namespace BraviTra.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Sparkline : ContentView
{
    public Sparkline()
    {
        InitializeComponent();

        // Two hundred identical placeholder bars of value 1 fill the chart until RedrawSparkline
        // replaces them with one entry per stored measurement.
        Entries = Enumerable.Repeat(new Entry(1), 200).ToArray().ToImmutableArray();
    }

    public MonitoringRowViewModel ViewModel => BindingContext as MonitoringRowViewModel;

    public ImmutableArray<Entry> Entries
    {
        get => (ImmutableArray<Entry>)(chartView.Chart.Entries ?? ImmutableArray<Entry>.Empty);
        // Chart assignments go through NotifyPropertyChanged.RunOnGuiScheduler rather than being
        // set directly from the caller's thread.
        private set =>
            NotifyPropertyChanged.RunOnGuiScheduler(() =>
            {
                chartView.Chart.Entries = value;
            });
    }

    private void Sparkline_OnLoaded(object sender, EventArgs e)
    {
        // Toggling log scale changes both the ceiling and every bar's height, so the whole chart
        // is rebuilt.
        Settings.Instance.AttachPropertyChanged<Settings>(m => m.IsLogScaleEnabled, RedrawSparkline, true);

        ViewModel.MeasurementHistory.MeasurementAdded += OnMeasurementHistoryCollectionChanged;

        RedrawSparkline();
    }

    private void Sparkline_OnUnloaded(object sender, EventArgs e)
    {
        Settings.Instance.DetachPropertyChanged<Settings>(m => m.IsLogScaleEnabled, RedrawSparkline);

        ViewModel.MeasurementHistory.MeasurementAdded -= OnMeasurementHistoryCollectionChanged;
    }

    private void RedrawSparkline()
    {
        // MaxValue is set before the entries are built because CreateEntry clamps each bar against
        // it.
        chartView.Chart.MaxValue = (float)ValueBar.ApplyScale(ViewModel.Maximum);

        var entries = ViewModel.MeasurementHistory.GetMeasurements().Select(m => CreateEntry(m)).ToImmutableArray();

        Entries = entries;
    }

    private void OnMeasurementHistoryCollectionChanged(object sender, EventArgs<Measurement> e)
    {
        // The row's Maximum can change between measurements, so the ceiling is refreshed before
        // the new bar is clamped; existing bars keep their old heights.
        var scaleMax = (float)ValueBar.ApplyScale(ViewModel.Maximum);
        if (chartView.Chart.MaxValue != scaleMax)
        {
            chartView.Chart.MaxValue = scaleMax;
        }

        var entry = CreateEntry(e.Item);

        var entries = Entries;
        // Dropping the oldest entry before appending keeps the entry count fixed, so the chart
        // scrolls instead of growing; an empty chart just takes the first entry.
        entries = entries.IsEmpty ? entries : entries.RemoveRange(0, 1);
        entries = entries.Add(entry);
        Entries = entries;
    }

    private Entry CreateEntry(Measurement measurement)
    {
        var threshold = ViewModel.Threshold;

        var validValue = measurement is null || ViewModel?.PrimaryDisplayProperty is null
            ? null
            : new PropertyValue(measurement, ViewModel.PrimaryDisplayProperty);

        // For dose properties during a running session, the bar shows the value minus the
        // session's value, floored at zero: 5 minus 3 gives 2, and 3 minus 5 gives 0.
        if (validValue is not null && ViewModel.IsSessionRunning && ViewModel.CurrentSessionMeasurement is not null &&
            ViewModel.PrimaryDisplayProperty.GetUnitsType() == typeof(Dose))
        {
            var currentSessionValue = new PropertyValue(ViewModel.CurrentSessionMeasurement, ViewModel.PrimaryDisplayProperty);
            validValue.SetValue(Math.Max(validValue.Value - currentSessionValue.Value, 0), ViewModel.PrimaryDisplayProperty.PropertyInfo);
        }

        Color color;
        // With Warning 10 and Alarm 20, a value of 15 is yellow and 20 is red. An idle row or a
        // missing value uses the background color.
        if (this.ViewModel.IsIdle || validValue is null)
        {
            color = (Color)Application.Current.Resources["ValueBarBackgroundColor"];
        }
        else if (threshold is null)
        {
            color = (Color)Application.Current.Resources["Blue"];
        }
        else if (validValue.Value < threshold.Warning)
        {
            color = (Color)Application.Current.Resources["Green"];
        }
        else if (validValue.Value < threshold.Alarm)
        {
            color = (Color)Application.Current.Resources["Yellow"];
        }
        else
        {
            color = (Color)Application.Current.Resources["Red"];
        }

        // A missing value becomes a scaled zero, and the result is capped at MaxValue so no bar
        // overruns the top.
        var value = ValueBar.ApplyScale(validValue?.Value ?? 0);
        if (value > chartView.Chart.MaxValue)
        {
            value = chartView.Chart.MaxValue;
        }

        var entry = new Entry((float)value)
        {
            Color = color.ToSKColor()
        };

        return entry;
    }
}
