namespace QualaNor.Core.Classes.Models.RadResponder
{
    /// <summary>
    /// Instrument used for a reading, identified by its property number.
    /// </summary>
    public class Equipment
    {
        public string? PropertyNumber { get; set; }
    }
}
