/*
 * Histogram period codes stored in 16 bits; each is a single value, not a combinable flag.
 */
namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData
{
    internal enum HistogramPeriod : ushort
    {
        TenSeconds = 0x0000,
        OneMinute = 0x0002,
        TenMinutes = 0x0004,
        OneHour = 0x0006,
        TwentyFourHours = 0x0008,
    }
}
