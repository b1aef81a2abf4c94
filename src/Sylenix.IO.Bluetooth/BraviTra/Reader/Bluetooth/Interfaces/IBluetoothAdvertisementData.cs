/*
 * Advertisement fields the parsers read: name, connectability, manufacturer bytes and service
 * UUIDs.
 */
namespace BraviTra.Reader.Bluetooth.Interfaces;

public interface IBluetoothAdvertisementData
{
    string LocalName { get; }
    bool IsConnectable { get; }
    List<byte[]> ServiceData { get; }
    byte[] ManufacturerData { get; }
    IList<Guid> ServiceUuids { get; }
    int TxPower { get; }
}
