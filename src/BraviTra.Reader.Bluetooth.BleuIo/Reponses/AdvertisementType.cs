/*
 * Names Bluetooth LE advertisement packet types as byte values 0 to 6, so a raw type byte can be
 * cast directly to a member.
 */
namespace BraviTra.Reader.Bluetooth.BleuIo.Reponses
{
    public enum AdvertisementType : byte
    {
        ConnectableUndirected = 0,
        ConnectableDirected = 1,
        NonConnectableUndirected = 2,
        ScanRequest = 3,
        ScanResponse = 4,
        ConnectionRequest = 5,
        ScannableUndirected = 6,
    }
}
