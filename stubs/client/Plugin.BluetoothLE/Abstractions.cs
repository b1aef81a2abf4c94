// Stand-in for Plugin.BluetoothLE: the adapter, scan and advertisement shapes the client codes against.
using System;
using System.Collections.Generic;

namespace Plugin.BluetoothLE
{
    public enum AdapterStatus
    {
        Unknown,
        Unsupported,
        Unauthorized,
        Resetting,
        PoweredOff,
        PoweredOn,
    }

    [Flags]
    public enum AdapterFeatures
    {
        None = 0,
        ViewPairedDevices = 1,
        LowPoweredScan = 2,
    }

    /// <summary>The type byte of an advertising data structure (Bluetooth assigned numbers).</summary>
    public enum AdvertisementRecordType : byte
    {
        ShortLocalName = 0x08,
        CompleteLocalName = 0x09,
        TxPowerLevel = 0x0A,
        ServiceData16Bit = 0x16,
        ServiceData32Bit = 0x20,
        ServiceData128Bit = 0x21,
        ManufacturerSpecificData = 0xFF,
    }

    /// <summary>
    /// This is empty here, whereas the library's ScanConfig carries scan options such as the scan
    /// type and a service UUID filter.
    /// </summary>
    public class ScanConfig
    {
    }

    /// <summary>
    /// Only the UUID is declared here, whereas the library's IDevice also carries the name, the
    /// connection status and connect operations.
    /// </summary>
    public interface IDevice
    {
        Guid Uuid { get; }
    }

    public interface IAdvertisementData
    {
        string LocalName { get; }
        bool IsConnectable { get; }
        IReadOnlyList<byte[]> ServiceData { get; }
        byte[] ManufacturerData { get; }
        Guid[] ServiceUuids { get; }
        int TxPower { get; }
    }

    public interface IScanResult
    {
        IDevice Device { get; }
        int Rssi { get; }
        IAdvertisementData AdvertisementData { get; }
    }

    public class ScanResult : IScanResult
    {
        public ScanResult(IDevice device, int rssi, IAdvertisementData advertisementData)
        {
            Device = device;
            Rssi = rssi;
            AdvertisementData = advertisementData;
        }

        public IDevice Device { get; }
        public int Rssi { get; }
        public IAdvertisementData AdvertisementData { get; }
    }

    public interface IAdapter
    {
        string DeviceName { get; }
        AdapterStatus Status { get; }
        AdapterFeatures Features { get; }
        bool IsScanning { get; }
        IObservable<IScanResult> Scan(ScanConfig config = null);
        void StopScan();
        IObservable<AdapterStatus> WhenStatusChanged();
        IObservable<Server.IGattServer> CreateGattServer();
    }

    public abstract class AbstractAdapter : IAdapter
    {
        public abstract string DeviceName { get; }
        public abstract AdapterStatus Status { get; protected set; }
        public abstract AdapterFeatures Features { get; }
        public abstract bool IsScanning { get; protected set; }
        public abstract IObservable<IScanResult> Scan(ScanConfig config = null);
        public abstract void StopScan();
        public abstract IObservable<AdapterStatus> WhenStatusChanged();
        public abstract IObservable<Server.IGattServer> CreateGattServer();
    }
}

namespace Plugin.BluetoothLE.Server
{
    public interface IGattServer
    {
    }
}
