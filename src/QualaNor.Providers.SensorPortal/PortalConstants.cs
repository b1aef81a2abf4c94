using System;

namespace QualaNor.Providers.SensorPortal
{
    internal static class PortalConstants
    {
        public const int MinLatitude = -90;
        public const int MinLongitude = -180;
        public const int MaxLatitude = 90;
        public const int MaxLongitude = 180;

        internal static readonly DateTime MinSupportedDateTime;
        static PortalConstants()
        {
            MinSupportedDateTime = DateTime.FromFileTime(0).ToUniversalTime().AddYears(200);
        }
    }
}
