using Sylenix.ElectronicDosemeter.Discovery;

namespace Sylenix.EpdReader.Discovery;

/// <inheritdoc />
public class EpdDiscoveredEventArgs : DosemeterDiscoveredEventArgs<EpdConnectionInfo>
{
    /// <summary>
    ///     Initialises new instance of <see cref="EpdDiscoveredEventArgs" />
    /// </summary>
    internal EpdDiscoveredEventArgs(Guid readerId, uint serialNumber, EpdGeneration epdType) : base(
        new EpdConnectionInfo(readerId, serialNumber, epdType))
    {
        // The raw numeric serial is kept alongside the one held in ConnectionInfo.
        SerialNumberInt = serialNumber;
    }

    /// <summary>
    ///     The serial number as an integer
    /// </summary>
    public uint SerialNumberInt { get; }

    /// <summary>
    ///     The Electronic Dosimeter type
    /// </summary>
    public EpdGeneration EpdType => ConnectionInfo.EpdGeneration;

    /// <inheritdoc />
    public override string ToString() => $"EPD/{SerialNo} ({EpdType})";
}
