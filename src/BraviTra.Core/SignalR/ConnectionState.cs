/*
 * Two connection states; Disconnected is 0 and so the default.
 */
namespace BraviTra.Core.SignalR;

public enum ConnectionState
{
    Disconnected,
    Connected,
}
