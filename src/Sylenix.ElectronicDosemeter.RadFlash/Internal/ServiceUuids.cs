/*
 * Holds service Guids: one custom 128-bit identifier and one 16-bit identifier on the Bluetooth
 * base UUID.
 */
using System;

namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal static class ServiceUuids
{
    public static readonly Guid SERVICE_UUID = Guid.Parse( "23506f6c-696d-6173-7465-725f55554944" );
    public static readonly Guid DEVICE_INFORMATION_UUID = Guid.Parse( "0000180a-0000-1000-8000-00805f9b34fb" );
}
