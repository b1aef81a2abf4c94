using Sylenix.CS.Attributes;
using Sylenix.EpdReader.Serial.Internal;
using Sylenix.EpdReader.Serial.ReaderControl;
using Sylenix.IO.Ports.ComPort.Resources;

namespace Sylenix.EpdReader.Serial;

/// <summary>
/// The type of infra red reader.
/// </summary>
public enum InfraRedReaderType
{
    /// <summary>
    /// No ReaderControlType attribute, so Generic and BrimerelBlack both use GenericReader and are
    /// limited to 9600.
    /// </summary>
    [Display("PossibleDeviceName_GenericEpdReader", typeof(LocalizedText))]
    Generic,

    [ReaderControlType(typeof(ActIr22xReader))]
    ACT_IR22X,

    [Display("PossibleDeviceName_BlackEpdReader", typeof(LocalizedText))]
    BrimerelBlack,

#nullable disable
    /// <summary>
    /// BrimerelWhite and SylenixCombined share the same control; SylenixCombined additionally gets a
    /// device-type check during initialization.
    /// </summary>
    [Display("PossibleDeviceName_WhiteEpdReader", typeof(LocalizedText))]
    [ReaderControlType(typeof(WhiteBrimerelReader))]
#nullable restore
    BrimerelWhite,


#nullable disable
    [Display("PossibleDeviceName_CombinedReader", typeof(LocalizedText))]
    [ReaderControlType(typeof(WhiteBrimerelReader))]
#nullable restore
    SylenixCombined


}
