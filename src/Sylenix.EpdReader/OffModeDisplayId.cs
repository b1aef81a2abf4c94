/*
 * Byte selectors for the off-mode display, where 0 means undefined.
 */
namespace Sylenix.EpdReader
{
    public enum OffModeDisplayId : byte
    {
        Undefined = 0,
        OffText = 1,
        CalDueDate = 2,
        UserBitmap = 3,
        Manufacturer_PartnerLogo = 4,
        CustomerLogo = 5,
        ModelVersion = 6
    }
}
