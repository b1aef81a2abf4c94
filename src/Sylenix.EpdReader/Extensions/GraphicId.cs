/*
 * Graphic slots numbered 0 to 3 by declaration order.
 */
namespace Sylenix.EpdReader.Extensions
{
    public enum GraphicId : byte
    {
        WearerName,
        OffModeText,
        ManufacturerLogo,
        UserLogo
    }
}
