namespace Sylenix.IO.Bluetooth.Discovery;

/// <summary>
/// Defines the current scan state of the BluetoothDiscovery.
///
/// Proximity scanning - Scanning for devices over a duration and for a specific Bluetooth address
/// Polling - Scanning after commands that require a reader for a limited time.
/// </summary>
public enum ScanState
{
   /// <summary>
   /// No scanning is active.
   /// </summary>
   None,

   /// <summary>
   /// The discovery is proximity scanning one device.
   /// </summary>
   ProximityScanning,

   /// <summary>
   /// The discovery is in polling mode.
   /// </summary>
   PollScanning,

   /// <summary>
   /// The discovery is looking to see if THIS device is associated with a device.
   /// </summary>
   TelemetryScanning,

   // The names the radio readers use for the modes above: discovery scans with the RSSI limit,
   // polling follows the session's device by address, and telemetry scanning looks by service
   // data with no limit.
   Discovery = ProximityScanning,
   MinimumRSSI = ProximityScanning,
   PollUsingMacAddress = PollScanning,
   Polling = PollScanning,
   PollUsingServiceData = TelemetryScanning,
   Standard = TelemetryScanning
}
