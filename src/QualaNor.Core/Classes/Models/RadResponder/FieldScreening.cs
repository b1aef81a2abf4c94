/*
 * Holds one screening reading: a decimal result with its unit and type, plus the meter and probe
 * used.
 */
namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class FieldScreening
    {
        /// <summary>
        /// CollectionDate is a string here, not a DateTime.
        /// </summary>
        public string? CollectionDate { get; set; }
        public string? FieldTeam { get; set; }
        public string? MeasurementType { get; set; }
        public string? ResultUnit { get; set; }
        public decimal Result { get; set; }
        public Equipment? Meter { get; set; }
        public Equipment? Probe { get; set; }
    }
}
