/*
 * Starts pairing on a session with null as its first argument and passes the caller's token
 * through; because the parameter lacks this, it is called as a plain static method.
 */
using System.Threading;
using System.Threading.Tasks;
using Sylenix.IO.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.Extensions
{
    public static class BluetoothSessionExtensions
    {
        public static Task<bool> PairAsync(IBluetoothSession bluetoothSession, CancellationToken cancellationToken)
        {
            return bluetoothSession.PairAsync(null, cancellationToken);
        }
    }
}
