/*
 * Data model for one field survey reading. It holds a single decimal value with its radiation type
 * and unit, where and how it was taken (coordinate, address, indoor details, height and distance
 * with units), and the instruments and file attachments.
 */
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class FieldSurvey : RadResponderDataSet
    {
        public DateTime CollectionDate { get; set; }
        public Coordinate? Coordinate { get; set; }
        public Address? Address { get; set; }
        public SamplingLocation? SamplingLocation { get; set; }
        public bool? IsIndoor { get; set; }
        public IndoorLocation? IndoorLocation { get; set; }
        public string? RadiationType { get; set; }
        public string? RadiationUnit { get; set; }
        /// <summary>
        /// Value is not nullable and defaults to 0, so an unset value cannot be told apart from a
        /// zero reading.
        /// </summary>
        public decimal Value { get; set; }
        public decimal? Height { get; set; }
        public string? HeightUnit { get; set; }
        public decimal? DistanceFromSource { get; set; }
        public string? DistanceFromSourceUnit { get; set; }
        public string? Orientation { get; set; }
        /// <summary>
        /// IsWindowOpen is a string, not a bool.
        /// </summary>
        public string? IsWindowOpen { get; set; }
        public string? Comment { get; set; }
        public Equipment? Meter { get; set; }
        public Equipment? Probe { get; set; }
        public List<File>? Attachments { get; set; }
    }
}
