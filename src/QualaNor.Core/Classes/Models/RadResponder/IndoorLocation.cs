/*
 * Free-text description of a position inside a building; every part is an optional string, so any
 * subset may be set.
 */
namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class IndoorLocation
    {
        public string? Building { get; set; }
        public string? Floor { get; set; }
        public string? RoomNumber { get; set; }
        public string? Direction { get; set; }
        public string? Surface { get; set; }
        public string? Material { get; set; }
        public string? Comment { get; set; }
    }
}
