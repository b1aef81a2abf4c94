/*
 * Data model for one field sample record. It extends the shared record base with collection time,
 * location details, sample measurements paired with unit strings, and nested equipment, dose-rate,
 * contamination and screening objects. Each numeric value sits next to a separate string unit
 * field, so a value and its unit can each be null independently.
 */
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class FieldSample : RadResponderDataSet
    {
        /// <summary>
        /// CollectionDate is not nullable, unlike the other dates here, so when unset it holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CollectionDate { get; set; }
        public Coordinate? Coordinate { get; set; }
        public Address? Address { get; set; }
        public SamplingLocation? SamplingLocation { get; set; }
        /// <summary>
        /// IsIndoor and IndoorLocation are set independently, and this class does not keep them
        /// consistent.
        /// </summary>
        public bool? IsIndoor { get; set; }
        public IndoorLocation? IndoorLocation { get; set; }
        public string? Comment { get; set; }
        public string? Type { get; set; }
        public string? Barcode { get; set; }
        public decimal? Volume { get; set; }
        public string? VolumeUnit { get; set; }
        public decimal? Weight { get; set; }
        public string? WeightUnit { get; set; }
        public string? Preservative { get; set; }
        public string? AirSampleType { get; set; }
        public string? SubtypeDetails { get; set; }
        /// <summary>
        /// DateTimeOn and DateTimeOff are independent nullable values, and no ordering between them
        /// is enforced here.
        /// </summary>
        public DateTime? DateTimeOn { get; set; }
        public DateTime? DateTimeOff { get; set; }
        public decimal? StartFlow { get; set; }
        public decimal? StopFlow { get; set; }
        public string? FlowRateUnit { get; set; }
        public string? MediaType { get; set; }
        public Equipment? AirPump { get; set; }
        public decimal? SurfaceArea { get; set; }
        public string? AreaUnit { get; set; }
        public decimal? Depth { get; set; }
        public string? DepthUnit { get; set; }
        public string? MilkType { get; set; }
        public string? MilkFeed { get; set; }
        public DateTime? MilkingDate { get; set; }
        public int? HerdPopulation { get; set; }
        public string? WaterType { get; set; }
        public bool? Potable { get; set; }
        public ContactDoseRate? ContactDoseRate { get; set; }
        public ContaminationCheck? ContaminationCheck { get; set; }
        /// <summary>
        /// The list may be null as well as empty, so readers need to handle both.
        /// </summary>
        public List<FieldScreening>? FieldScreenings { get; set; }
    }
}
