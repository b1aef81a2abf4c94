/*
 * Reduces a set of reader state flags to one scan state by priority: InCommand wins over every
 * other flag and gives None, then InSession, InTelemetry and InDiscovery are tested in that order.
 */
namespace Sylenix.IO.Bluetooth.Discovery
{
    public static class ScanStateExtensions
    {
        public static ScanState ToScanState(this BluetoothReaderState readerState)
        {
            var result = ScanState.None;

            if (readerState.HasFlag(BluetoothReaderState.InCommand))
            {
                result = ScanState.None;
            }
            else if (readerState.HasFlag(BluetoothReaderState.InSession))
            {
                result = ScanState.PollScanning;
            }
            else if (readerState.HasFlag(BluetoothReaderState.InTelemetry))
            {
                result = ScanState.TelemetryScanning;
            }
            else if (readerState.HasFlag(BluetoothReaderState.InDiscovery))
            {
                result = ScanState.ProximityScanning;
            }
            else
            {
                result = ScanState.None;
            }

            return result;
        }
    }
}
