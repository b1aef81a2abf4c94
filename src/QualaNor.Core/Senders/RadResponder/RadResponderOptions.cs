/*
 * Client ID and secret settings, with a constant name string for this options class.
 */
namespace QualaNor.Core.Senders.RadResponder
{
    public class RadResponderOptions
    {
        public const string OptionsName = "RadResponder";

        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }
}
