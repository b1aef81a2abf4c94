/*
 * Attachment payload pairing a file name with its data held as a string.
 */
namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class File
    {
        public string? Data { get; set; }
        public string? Name { get; set; }
    }
}
