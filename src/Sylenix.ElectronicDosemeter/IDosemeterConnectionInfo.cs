/*
 * Identifies one dosemeter, and its reader, for a reader's StartSession and IsConnectionInfoValid
 * calls.
 */
using System;

using QualaNor.SensorTypes;

namespace Sylenix.ElectronicDosemeter
{
    public interface IDosemeterConnectionInfo
    {
        String SerialNo { get;  }
        DosemeterMake Make { get;  }
        SensorType SensorType { get; }
        String DeviceType { get; }
        Guid ReaderId { get; }
    }
}
