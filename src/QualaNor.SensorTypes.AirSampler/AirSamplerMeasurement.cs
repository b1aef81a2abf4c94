/*
 * Holds one air sampler reading as a view model built on the shared Measurement base. It covers
 * run time, sample identity and kind, flow and volume, count rates, efficiency and correction
 * factor, concentration and a free-text note. Each property carries a localized display key, and
 * the physical ones also name their unit type. No values are computed here: net count rate and
 * concentration are stored just as supplied.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Providers;

namespace QualaNor.SensorTypes.AirSampler
{
    [ JSViewModel ]
    public class AirSamplerMeasurement : Measurement
    {
        [ Display("AirSamplerMeasurement_RunTime", typeof(Resources.LocalizedText)) ] public TimeSpan? RunTime { get; set; }
        [ Display("AirSamplerMeasurement_SampleNumber", typeof(Resources.LocalizedText)) ] public string SampleNumber { get; set; }
        /// <summary>
        /// Not nullable, so an unset Type reads as I131, the enum's first and zero value.
        /// </summary>
        [ Display("AirSamplerMeasurement_Type", typeof(Resources.LocalizedText)) ] public AirSampleType Type { get; set; }
        [ Display("AirSamplerMeasurement_Flow", typeof(Resources.LocalizedText)) ] [ Attributes.UnitType(typeof(Units.FlowRate)) ] public double? Flow { get; set; }
        [ Display("AirSamplerMeasurement_SampleVolume", typeof(Resources.LocalizedText)) ] [ Attributes.UnitType(typeof(Units.Volume)) ] public double? SampleVolume { get; set; }
        /// <summary>
        /// These and the later numeric readings are nullable, so a missing value stays null rather
        /// than becoming zero.
        /// </summary>
        [ Display("AirSamplerMeasurement_BackgroundCountRate", typeof(Resources.LocalizedText)) ] [ Attributes.UnitType(typeof(Units.CountRate)) ] public double? BackgroundCountRate { get; set; }
        [ Display("AirSamplerMeasurement_GrossCountRate", typeof(Resources.LocalizedText)) ] [ Attributes.UnitType(typeof(Units.CountRate)) ] public double? GrossCountRate { get; set; }
        [ Display("AirSamplerMeasurement_NetCountRate", typeof(Resources.LocalizedText)) ] [ Attributes.UnitType(typeof(Units.CountRate)) ] public double? NetCountRate { get; set; }
        [ Display("AirSamplerMeasurement_Efficiency", typeof(Resources.LocalizedText)) ] public double? Efficiency { get; set; }
        [ Display("AirSamplerMeasurement_CorrectionFactor", typeof(Resources.LocalizedText)) ] public double? CorrectionFactor { get; set; }
        [ Display("AirSamplerMeasurement_Concentration", typeof(Resources.LocalizedText)) ] [ Attributes.UnitType(typeof(Units.RadioactivityConcentration)) ] public double? Concentration { get; set; }
        [ Display("AirSamplerMeasurement_Comment", typeof(Resources.LocalizedText)) ] public string Comment { get; set; }
    }
}
