/*
 * An option for a Select2 result list; text never reads as null, because a null value is stored
 * and returned as an empty string.
 */
namespace QualaNor.Modules.Responses
{
    public class Select2Option
    {
        private string? _text;

        public object? id { get; set; }
        public string text
        {
            get { return _text ?? string.Empty; }
            set { _text = value != null ? value : string.Empty; }
        }

        public object? data { get; set; }
    }
}
