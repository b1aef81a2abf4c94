/*
 * Text formats for GPS positions, each with a LocalizedText key for its label.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Resources;
using System;


namespace QualaNor.SensorTypes.Models
{
    public enum GpsStringFormat
    {
        /// <summary>
        /// Being 0, Decimal is what an uninitialized field holds.
        /// </summary>
        [Display(nameof(LocalizedText.GpsStringFormat_Decimal), typeof(LocalizedText))]
        Decimal = 0,
        [Display(nameof(LocalizedText.GpsStringFormat_Nmea), typeof(LocalizedText))]
        Nmea = 1,
        [Display(nameof(LocalizedText.GpsStringFormat_Dms), typeof(LocalizedText))]
        Dms = 2
    }
}
