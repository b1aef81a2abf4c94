/*
 * Disposable notifier with Start and Stop that raises events as serial USB devices are added or
 * removed.
 */
using System;
using Sylenix.IO.Ports.ComPort.Internal;

namespace Sylenix.IO.Ports.ComPort.Interfaces;

public interface IUsbNotifier : IDisposable
{
    public void Start();
    public void Stop();

    public event Action<SerialUsbDevice>? UsbDeviceAdded;
    public event Action<SerialUsbDevice>? UsbDeviceRemoved;
}
