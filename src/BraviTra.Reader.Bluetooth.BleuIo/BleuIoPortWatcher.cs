/*
 * Mirrors another watcher's available ports, wrapping each port with one fixed ProductId and
 * VendorId pair in a BleuIoPort over a new BleuIoAdapter. The base watcher comes from a factory,
 * belongs to this instance and receives its Start, Stop and Dispose calls. Its collection-changed
 * events drive every change to AvailablePorts here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Sylenix.Collections.Specialized;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Logging;
using Plugin.BluetoothLE;

namespace BraviTra.Reader.Bluetooth.BleuIo;

public class BleuIoPortWatcher : PortWatcher
{
    private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<BleuIoPortWatcher>();

    private readonly IBluetoothSettings bluetoothSettings;
    private readonly PortWatcher basePortWatcher;

    public BleuIoPortWatcher(Func<PortWatcher> basePortWatcherFactory, IBluetoothSettings bluetoothSettings)
    {
        this.bluetoothSettings = bluetoothSettings;

        basePortWatcher = basePortWatcherFactory();
        // Attached at construction, so later base-list changes reach OnBaseCollectionChanged.
        basePortWatcher.AvailablePorts.AttachCollectionChanged(OnBaseCollectionChanged, true);
    }

    public override void Dispose()
    {
        // Detached before disposal so no further base changes touch this list.
        basePortWatcher.AvailablePorts.DetachCollectionChanged(OnBaseCollectionChanged, true);
        basePortWatcher.Dispose();
    }

    public override void Start()
    {
        basePortWatcher.Start();
    }

    public override void Stop()
    {
        basePortWatcher.Stop();
    }

    /// <summary>
    /// Add wraps and appends. Remove takes out matching entries and disposes a wrapper's adapter.
    /// Reset disposes every wrapper and rebuilds from the whole base list. Other actions are
    /// ignored.
    /// </summary>
    private void OnBaseCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        var source = (ObservableCollection<Port>)sender;
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AddPorts(e.NewItems?.Cast<Port>());
                break;
            case NotifyCollectionChangedAction.Remove:
                if (e.OldItems != null)
                {
                    foreach (Port port in e.OldItems)
                    {
                        // First entry equal to the removed base port; with no match nothing is
                        // removed or disposed.
                        Port portToDispose = AvailablePorts
                            .Where(m => m.Equals(port))
                            .FirstOrDefault();

                        if (portToDispose != null)
                        {
                            AvailablePorts.Remove(portToDispose);
                            if (portToDispose is BleuIoPort blePort)
                            {
                                ((BleuIoAdapter)blePort.Adapter).Dispose();
                            }
                        }
                    }
                }

                break;
            case NotifyCollectionChangedAction.Reset:
                // Wrappers are copied out before Clear so they can still be disposed afterwards.
                var existingBlePorts = AvailablePorts.OfType<BleuIoPort>().ToList();
                AvailablePorts.Clear();
                foreach (var blePort in existingBlePorts)
                {
                    blePort.Dispose();
                }

                // The sender is the base list itself, so every current base port is added again.
                AddPorts(source);
                break;
        }
    }

    /// <summary>
    /// Ignores null input. A matching port becomes a BleuIoPort copying its Descriptor, Name and
    /// IDs, and other ports are added unchanged. Ports already contained by Equals are skipped, so
    /// repeated adds create no duplicates.
    /// </summary>
    private void AddPorts(IEnumerable<Port> ports)
    {
        if (ports != null)
        {
            foreach (Port current in ports)
            {
                Port toCreate = current;
                if (current.ProductId == 24578 && current.VendorId == 11727)
                {
                    toCreate = new BleuIoPort(new BleuIoAdapter(current, bluetoothSettings))
                    {
                        Descriptor = current.Descriptor,
                        Name = current.Name,
                        VendorId = current.VendorId,
                        ProductId = current.ProductId,
                    };
                }

                if (toCreate != null && !AvailablePorts.Contains(toCreate))
                {
                    AvailablePorts.Add(toCreate);
                }
            }
        }
    }
}
