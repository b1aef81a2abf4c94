using Sylenix.ElectronicDosemeter;
using QualaNor.SensorTypes;
using System;

namespace Sylenix.IO.Bluetooth
{
    /// <summary>
    /// Models information pertaining to a connection to work on a Bluetooth device.
    /// </summary>
    public class BluetoothConnectionInfo : IDosemeterConnectionInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BluetoothConnectionInfo"/> class.
        /// </summary>
        /// <param name="readerId">The reader identifier.</param>
        /// <param name="sensorType">The sensor type.</param>
        /// <param name="serialNo">The serial no.</param>
        /// <param name="make">The make.</param>
        /// <param name="bluetoothAddress">The bluetooth address.</param>
        public BluetoothConnectionInfo(Guid readerId, SensorType sensorType, string serialNo, DosemeterMake make, ulong bluetoothAddress)
        {
            this.ReaderId = readerId;
            this.SensorType = sensorType;
            this.SerialNo = serialNo;
            this.Make = make;
            // The address is stored as a 64-bit number.
            this.BluetoothAddress = bluetoothAddress;
        }

        /// <summary>
        /// Gets the reader identifier.
        /// </summary>
        /// <value>
        /// The reader identifier.
        /// </value>
        public Guid ReaderId { get; }

        /// <summary>
        /// Gets the serial no.
        /// </summary>
        /// <value>
        /// The serial no.
        /// </value>
        public string SerialNo { get; }

        /// <summary>
        /// Gets the sensor type.
        /// </summary>
        /// <value>
        /// The sensor type.
        /// </value>
        public SensorType SensorType { get; }

        /// <summary>
        /// Gets the make.
        /// </summary>
        /// <value>
        /// The make.
        /// </value>
        public DosemeterMake Make { get; }

        /// <summary>
        /// Gets the bluetooth address.
        /// </summary>
        /// <value>
        /// The bluetooth address.
        /// </value>
        public ulong BluetoothAddress { get; }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public string DeviceType => $"{this.Make} {BluetoothDeviceType.RadFlash}";
    }
}
