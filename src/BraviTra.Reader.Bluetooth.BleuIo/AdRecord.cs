/*
 * Immutable pair of an advertisement record type and its raw bytes.
 */
using Plugin.BluetoothLE;

namespace BraviTra.Reader.Bluetooth.BleuIo;

public class AdRecord(AdvertisementRecordType type, byte[] data)
{
    public byte[] Data { get; } = data;

    public AdvertisementRecordType Type { get; } = type;
}
