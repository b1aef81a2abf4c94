/*
 * Named sampling location with an optional facility; both fields may be null.
 */
namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class SamplingLocation
    {
        public string? Name { get; set; }
        public string? Facility { get; set; }
    }
}
