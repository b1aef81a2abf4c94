/*
 * Holds fixed Guid identifiers for Bluetooth characteristics, parsed once into static readonly
 * fields so callers compare Guid values rather than strings.
 */
namespace Sylenix.ElectronicDosemeter.RadFlash.Internal;

internal static class CharacteristicUuids
{
    public static readonly Guid INSTRUMENT_STATUS_UUID = Guid.Parse( "23496e73-7472-756d-656e-745f64617461" );
    public static readonly Guid INSTRUMENT_SETTINGS_UUID = Guid.Parse( "23496e73-7472-756d-656e-745f73657474" );
    public static readonly Guid INSTRUMENT_HISTORY_UUID = Guid.Parse( "23496e73-7472-756d-656e-745f68697374" );
    /// <summary>
    /// These three are built on the standard Bluetooth base UUID, with a 16-bit assigned number in
    /// the first group.
    /// </summary>
    public static readonly Guid HARDWARE_VERSION_UUID = Guid.Parse( "00002a27-0000-1000-8000-00805f9b34fb" );
    public static readonly Guid FIRMWARE_VERSION_UUID = Guid.Parse( "00002a26-0000-1000-8000-00805f9b34fb" );
    public static readonly Guid BLUETOOTH_VERSION_UUID = Guid.Parse( "00002a28-0000-1000-8000-00805f9b34fb" );
}
