/*
 * Merges several port watchers into one. Every Add, Remove, Replace or Reset in a child's
 * AvailablePorts is mirrored into this watcher's own AvailablePorts. IsLoaded becomes true only
 * once every child reports loaded. Start and Stop are forwarded to all children, and Dispose
 * unhooks the handlers the constructor attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Sylenix.Collections.Specialized;
using Sylenix.IO.Ports.ComPort;

namespace BraviTra.Core.Ports
{
    public class CompositePortWatcher : PortWatcher
    {
        /// <summary>
        /// Enumerated again by Dispose, Start, Stop and each event, so the sequence passed in
        /// should yield the same watchers every time.
        /// </summary>
        private readonly IEnumerable<PortWatcher> portWatchers;

        public CompositePortWatcher(
            IEnumerable<PortWatcher> watchers
        )
        {
            portWatchers = watchers;

            foreach (var watcher in watchers)
            {
                watcher.AvailablePorts.AttachCollectionChanged(OnChildWatcherChanged);
                watcher.Loaded += OnChildWatcherLoaded;
            }

            // Computes the initial IsLoaded. Ports a child already holds are not copied here; they
            // only arrive through later changes in that child.
            OnChildWatcherLoaded(null, null);
        }

        public override void Dispose()
        {
            foreach (var watcher in portWatchers)
            {
                watcher.Loaded -= OnChildWatcherLoaded;
                watcher.AvailablePorts.DetachCollectionChanged(OnChildWatcherChanged);
            }

            base.Dispose();
        }

        private void OnChildWatcherLoaded(object sender, EventArgs e)
        {
            IsLoaded = portWatchers.All(w => w.IsLoaded);
        }

        private void OnChildWatcherChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move and any other action fall through, leaving the merged list as it is.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    foreach (Port addedItem in e.NewItems)
                    {
                        AvailablePorts.Add(addedItem);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:

                    foreach (Port removedItem in e.OldItems)
                    {
                        AvailablePorts.Remove(removedItem);
                    }

                    break;

                // A Reset carries no items, so the merged list is rebuilt from every child's
                // current ports.
                case NotifyCollectionChangedAction.Reset:

                    AvailablePorts.Clear();

                    foreach (var allPort in portWatchers.SelectMany(m => m.AvailablePorts))
                    {
                        AvailablePorts.Add(allPort);
                    }

                    break;

                case NotifyCollectionChangedAction.Replace:

                    // Replacements are paired by position: old item i is swapped for new item i.
                    for (var i = 0; i < e.OldItems.Count; i++)
                    {
                        var oldPort = e.OldItems[i] as Port;
                        var newPort = e.NewItems[i] as Port;

                        AvailablePorts.Remove(oldPort);
                        AvailablePorts.Add(newPort);
                    }

                    break;
            }
        }

        public override void Start()
        {
            foreach (var watcher in portWatchers)
            {
                watcher.Start();
            }
        }

        public override void Stop()
        {
            foreach (var watcher in portWatchers)
            {
                watcher.Stop();
            }

            base.Stop();
        }
    }
}
