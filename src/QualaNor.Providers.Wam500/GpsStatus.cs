/*
 * Codes for the GPS fix state reported in a WAM 500 record.
 */
namespace QualaNor.Providers.Wam500
{
    public enum GpsStatus : int
    {
        NoLock = 0x01,
        Lock2D = 0x02,
        Lock3D = 0x03,
        NoGps = 0xFF
    }
}
