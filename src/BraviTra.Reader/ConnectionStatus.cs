/*
 * Lists the states a reader connection can be in; each value carries a Display attribute naming
 * its label key in LocalizedText.
 */
using Sylenix.CS.Attributes;
using BraviTra.Reader.Resources;

namespace BraviTra.Reader;

public enum ConnectionStatus
{
    /// <summary>
    /// Unknown is zero, so it is what an unset or default status holds.
    /// </summary>
    [Display("ConnectionStatus_Unknown", typeof(LocalizedText))]
    Unknown = 0,
    [Display("ConnectionStatus_Disconnected", typeof(LocalizedText))]
    Disconnected,
    [Display("ConnectionStatus_Disconnecting", typeof(LocalizedText))]
    Disconnecting,
    [Display("ConnectionStatus_Connecting", typeof(LocalizedText))]
    Connecting,
    [Display("ConnectionStatus_Connected", typeof(LocalizedText))]
    Connected,
    [Display("ConnectionStatus_ConnectionFailed", typeof(LocalizedText))]
    ConnectionFailed,
}
