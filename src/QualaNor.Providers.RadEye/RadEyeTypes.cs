/*
 * String constants naming detector models. The strings differ from the identifiers where C#
 * forbids their characters, as with SPRD_GN for "SPRD-GN" and GN_Plus for "GN+". Each is at most
 * seven characters, which fits the 8-byte RadEyeTypeFrame.Type field.
 */
namespace QualaNor.Providers.RadEye
{
    public static class RadEyeTypes
    {
        public const string FH41PR = "FH41PR";
        public const string PRDER = "PRDER";
        public const string PRD = "PRD";
        public const string SPRD_GN = "SPRD-GN";
        public const string GN = "GN";
        public const string GN_Plus = "GN+";
        public const string PX = "PX";
        public const string SX = "SX";
        public const string FH41B2 = "FH41B2";
        public const string B20 = "B20";
        public const string G20 = "G20";
    }
}
