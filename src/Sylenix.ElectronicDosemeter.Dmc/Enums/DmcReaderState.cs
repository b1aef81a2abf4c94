using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Enums;

/// <summary>
/// Inactive is zero, so HasFlag(Inactive) is always true. Compare with != Inactive instead.
/// </summary>
[Flags]
public enum DmcReaderState
{
    Inactive = 0,
    InDiscovery = 2,
    InSession = 4,
    InPolling = 8,

    /// <summary>
    /// Neither discovering nor in session; the Dmc2000 reader's name for Inactive.
    /// </summary>
    Disconnected = Inactive,
}
