/*
 * Reshapes a list of CSV export columns in place. One method replaces the column bound to a
 * measurement's location with two adjacent latitude and longitude columns. The other replaces the
 * column bound to a measurement's info with a single RSSI column. Both find their target by a
 * property name anywhere in the column's property chain and reuse its position, so the order of
 * the other columns is kept.
 */
using Sylenix.Reflection;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Classes.Csv;
using QualaNor.Core.DbModels;
using QualaNor.Providers;
using QualaNor.SensorTypes.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QualaNor.Core.Classes.Extensions
{
    public static class CsvColumnsExtensions
    {
        public static void UpdateLocationColumn(this List<CsvColumn> columns, ActionContext context, DisplaySettings displaySettings)
        {
            var locationPropertyInfo = typeof(Measurement).GetProperty(nameof(Measurement.Location))!;
            var locationLatitudePropertyInfo = typeof(GpsLocation).GetProperty(nameof(GpsLocation.Latitude))!;
            var locationLongitudePropertyInfo = typeof(GpsLocation).GetProperty(nameof(GpsLocation.Longitude))!;

            // First throws InvalidOperationException when no column's chain contains a property
            // named Location, so the list must already hold that column.
            var locationColumn = columns.First(m => m.PropertyChain.Properties.Any(p => p.Name == nameof(Measurement.Location)));

            var newLocationLatitudeColumn = new CsvColumn(context.HttpContext, displaySettings, locationLatitudePropertyInfo.GetDisplayName(), new PropertyInfo[]{ locationPropertyInfo, locationLatitudePropertyInfo });
            var newLocationLongitudeColumn = new CsvColumn(context.HttpContext, displaySettings, locationLongitudePropertyInfo.GetDisplayName(), new PropertyInfo[] { locationPropertyInfo, locationLongitudePropertyInfo });

            // Example: with [Time, Location, Value], Location at index 1 is removed, latitude goes
            // in at 1 and longitude at 2, giving [Time, Latitude, Longitude, Value].
            var locationColumnIndex = columns.IndexOf(locationColumn);
            columns.RemoveAt(locationColumnIndex);
            columns.Insert(locationColumnIndex, newLocationLatitudeColumn);
            columns.Insert(locationColumnIndex + 1, newLocationLongitudeColumn);
        }

        public static void UpdateInfoColumn(this List<CsvColumn> columns, ActionContext context, DisplaySettings displaySettings)
        {
            var infoPropertyInfo = typeof(Measurement).GetProperty(nameof(Measurement.Info))!;
            var rssiPropertyInfo = typeof(MeasurementInfo).GetProperty(nameof(MeasurementInfo.Rssi))!;

            var infoColumn = columns.First(m => m.PropertyChain.Properties.Any(p => p.Name == nameof(Measurement.Info)));

            // The header gets the unit suffix " (dBm)" after the property's display name.
            var newRssiColumn = new RssiCsvColumn(context.HttpContext, displaySettings, $"{rssiPropertyInfo.GetDisplayName()} (dBm)", new PropertyInfo[] { infoPropertyInfo, rssiPropertyInfo });

            var infoColumnIndex = columns.IndexOf(infoColumn);
            // Assigning by index swaps one column for one, so the column count is unchanged.
            columns[infoColumnIndex] = newRssiColumn;
        }
    }
}
