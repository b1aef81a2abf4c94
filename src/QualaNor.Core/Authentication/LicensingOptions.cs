/*
 * Holds a single settable license string, with no default value or validation.
 */
#nullable disable


namespace QualaNor.Core.Authentication
{
    public class LicensingOptions
    {
        public string License { get; set; }
    }
}
