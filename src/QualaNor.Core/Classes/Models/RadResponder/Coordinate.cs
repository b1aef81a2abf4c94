namespace QualaNor.Core.Classes.Models.RadResponder
{
    /// <summary>
    /// GPS position in decimal degrees.
    /// </summary>
    public class Coordinate
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }
}
