/*
 * Publishes ports from a composite watcher only after probing each one. A new port gets its own
 * cancellation source, and a background task asks epdReaderFactory to build a device for it. When
 * that finishes, the port is added to AvailablePorts together with a PortInfo that records the
 * device's type. Removing a port, or a Reset, cancels any probe still running so that its result
 * is not published. syncRoot guards the token map and both collections, which AddPort, RemovePort
 * and Reset update together under it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Collections.Specialized;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Reader;

namespace BraviTra.Core.Ports
{
    public class DeviceIdentifyingPortWatcher : PortWatcher
    {
        private readonly CompositePortWatcher compositePortWatcher;
        private readonly EpdReaderFactory epdReaderFactory;
        private static ILogger log => LogHelper.GetLogger<DeviceIdentifyingPortWatcher>();

        /// <summary>
        /// Holds one entry per port added and not yet removed. The entry stays after the probe
        /// completes, so a later removal can still find and cancel it.
        /// </summary>
        private readonly ThreadSafeDictionary<Port, CancellationTokenSource> initializationTokens = new();
        private readonly object syncRoot = new();

        public DeviceIdentifyingPortWatcher(EpdReaderFactory epdReaderFactory, CompositePortWatcher compositePortWatcher)
        {
            AvailablePortInfos = new ObservableCollection<PortInfo>();

            this.compositePortWatcher = compositePortWatcher;
            this.epdReaderFactory = epdReaderFactory;
            this.compositePortWatcher.AvailablePorts.AttachCollectionChanged(OnChildWatcherAvailablePortsChanged);
        }

        /// <summary>
        /// Only detaches from the composite watcher; the composite and its children are not
        /// disposed here.
        /// </summary>
        public override void Dispose()
        {
            compositePortWatcher.AvailablePorts.DetachCollectionChanged(OnChildWatcherAvailablePortsChanged);
        }

        public ObservableCollection<PortInfo> AvailablePortInfos { get; }

        public override void Start()
        {
            compositePortWatcher.Start();
        }

        public override void Stop()
        {
            compositePortWatcher.Stop();
            AvailablePortInfos.Clear();
            base.Stop();
        }

        private void OnChildWatcherAvailablePortsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    foreach (Port addedPort in e.NewItems)
                    {
                        AddPort(addedPort);
                    }

                    break;
                }

                case NotifyCollectionChangedAction.Remove:
                {
                    foreach (Port removedPort in e.OldItems)
                    {
                        RemovePort(removedPort);
                    }

                    break;
                }

                case NotifyCollectionChangedAction.Reset:
                {
                    log.Info("Clearing available ports.");

                    lock (syncRoot)
                    {
                        // Takes any remaining key until the map is empty. Each token is cancelled
                        // before it is disposed, so a probe still running sees the cancellation
                        // when it checks before adding.
                        while (initializationTokens.Keys.Any(out var port))
                        {
                            if (initializationTokens.TryRemove(port, out var initializationToken))
                            {
                                initializationToken.Cancel();
                                initializationToken.Dispose();
                            }
                        }
                    }

                    // Cleared only after every pending probe is cancelled, so no in-flight probe
                    // can add a port back into the emptied lists.
                    lock (syncRoot)
                    {
                        AvailablePorts.Clear();
                        AvailablePortInfos.Clear();
                    }

                    // A Reset carries no items, so every port the composite now holds is probed
                    // again from scratch.
                    foreach (Port removedPort in compositePortWatcher.AvailablePorts)
                    {
                        AddPort(removedPort);
                    }

                    break;
                }

                case NotifyCollectionChangedAction.Replace:
                {
                    for (var i = 0; i < e.OldItems.Count; i++)
                    {
                        var oldPort = (Port) e.OldItems[i];
                        var newPort = (Port) e.NewItems[i];

                        RemovePort(oldPort);
                        AddPort(newPort);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Runs the probe on a background task and returns at once. The port shows up in the lists
        /// only when the probe finishes, even if no device was built.
        /// </summary>
        private void AddPort(Port port)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            CancellationToken cancellationToken;

            // The token is registered before the task starts so that a RemovePort racing the probe
            // can find and cancel it. For example, when a port is unplugged mid-probe it is
            // removed, its token is cancelled, and the later check skips the add.
            lock (syncRoot)
            {
                var initializationToken = new CancellationTokenSource();
                initializationTokens.Add(port, initializationToken);

                cancellationToken = initializationToken.Token;
            }

            Task.Run(
                async () =>
                {
                    try
                    {
                        Type deviceType = null;

                        // The token is also passed to the factory, so a removal can stop the probe
                        // itself.
                        var terminal1Device = await epdReaderFactory(port, cancellationToken).ConfigureAwait(false);

                        if (terminal1Device != null)
                        {
                            log.Info(m => m("Adding {0} ({1}) as an available port because a COM port device ({2}) has been constructed for the port.", port, port.Descriptor, terminal1Device));
                            deviceType = terminal1Device.GetType();
                            // Only the device's type is kept for PortInfo; the instance is
                            // disposed right after the probe.
                            terminal1Device.Dispose();
                        }
                        else
                        {
                            log.Info(m => m("Adding {0} ({1}) as an available port even though a COM port device couldn't be constructed for the port.", port, port.Descriptor));
                        }

                        var info = new PortInfo(port, deviceType);

                        if (port == null)
                        {
                            throw new InvalidOperationException("A null port cannot be added to the collection of available ports.");
                        }

                        lock (syncRoot)
                        {
                            // Checked under the same lock that RemovePort and Reset use to cancel,
                            // so a port cancelled before this point is never added.
                            if (!cancellationToken.IsCancellationRequested)
                            {
                                AvailablePorts.Add(port);
                                AvailablePortInfos.Add(info);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed or cancelled probe is only logged, and the port is not added.
                        log.Error(
                            m => m("An error occurred when trying to add {0} ({1}) to the collection of available ports.", port, port.Descriptor),
                            ex
                        );
                    }
                });
        }

        private void RemovePort(Port port)
        {
            log.Info(m => m("Removing {0} ({1}) from the collection of available ports.", port, port.Descriptor));

            // A port that is still probing has no PortInfo yet, so info is null here and removing
            // it from the list changes nothing.
            var info = AvailablePortInfos.FirstOrDefault(m => m.Port == port);

            lock (syncRoot)
            {
                // Cancelling a probe that is still running keeps it from adding the port after
                // this removal.
                if (initializationTokens.TryRemove(port, out var initializationToken))
                {
                    initializationToken.Cancel();
                    initializationToken.Dispose();
                }

                AvailablePorts.Remove(port);
                AvailablePortInfos.Remove(info);
            }
        }
    }
}
