/*
 * Lists the device variants a reading can carry, with zero meaning unset and having localized
 * display text.
 */
namespace QualaNor.SensorTypes.Arm1000
{
    using Sylenix.CS.Attributes;
    using QualaNor.SensorTypes.Arm1000.Resources;

    public enum Arm1000DeviceType
    {
        [Display("Arm1000DeviceType_Undefined", typeof(LocalizedText))]
        Undefined = 0,
        Type1,
        Type2,
        Type3,
    }
}
