// Stand-in for Plugin.BluetoothLE: no platform Bluetooth here, so the platform adapter is an unsupported one that finds nothing.
using System;
using System.Reactive.Linq;

namespace Plugin.BluetoothLE
{
    public static class CrossBleAdapter
    {
        public static IAdapter Current { get; set; } = new UnsupportedAdapter();

        public static IAdapterScanner AdapterScanner { get; set; } = new NoAdapterScanner();

        private class UnsupportedAdapter : AbstractAdapter
        {
            public override string DeviceName => "Bluetooth";
            /// <summary>
            /// Status is always Unsupported and scans complete with no results, whereas the
            /// library's adapter reports and scans the platform's Bluetooth radio.
            /// </summary>
            public override AdapterStatus Status { get => AdapterStatus.Unsupported; protected set { } }
            public override AdapterFeatures Features => AdapterFeatures.None;
            public override bool IsScanning { get => false; protected set { } }
            public override IObservable<IScanResult> Scan(ScanConfig config = null) => Observable.Empty<IScanResult>();
            public override void StopScan() { }
            public override IObservable<AdapterStatus> WhenStatusChanged() => Observable.Return(Status);
            public override IObservable<Server.IGattServer> CreateGattServer() => Observable.Empty<Server.IGattServer>();
        }

        private class NoAdapterScanner : IAdapterScanner
        {
            public bool IsSupported => false;
            public IObservable<IAdapter> FindAdapters() => Observable.Empty<IAdapter>();
        }
    }

    public interface IAdapterScanner
    {
        bool IsSupported { get; }
        IObservable<IAdapter> FindAdapters();
    }
}
