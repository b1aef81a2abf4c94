/*
 * GPS fix quality from none through 2D to 3D, each value keyed to a LocalizedText label; NoLock is
 * 0, the unset default.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.Models
{
    public enum GpsLock
    {
        [Display(nameof(LocalizedText.GpsLock_NoLock), typeof(LocalizedText))]
        NoLock = 0,
        [Display(nameof(LocalizedText.GpsLock_2dLock), typeof(LocalizedText))]
        Lock2d = 1,
        [Display(nameof(LocalizedText.GpsLock_3dLock), typeof(LocalizedText))]
        Lock3d = 2
    }
}
