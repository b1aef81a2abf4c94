/*
 * Plain settable data for a field survey request: a property number, a decimal value, a radiation
 * type and unit, and an open flag.
 */
namespace QualaNor.Core.DbModels.Notifiers
{
	public class FieldSurveyRequest
	{
        public string? PropertyNo { get; set; }
        public decimal Value { get; set; }
        public string? RadiationType { get; set; }
        public string? RadiationUnit { get; set; }
        public bool IsOpen { get; set; }


}
}
