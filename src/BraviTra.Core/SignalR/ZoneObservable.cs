/*
 * Follows the current zone from the server and mirrors its ID, name and access code into
 * AppState.Zone. Create returns a no-op disposable when no zone is selected; otherwise it loads
 * Zone through the given client, keyed by ZoneId. Each replacement of Zone moves the
 * PropertyChanged handler from the old zone to the new one and copies the new zone at once.
 */
using Sylenix.CS.EventArguments;
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Classes;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.ViewModels.Server;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using PropertyChangingEventArgs = Sylenix.CS.EventArguments.PropertyChangingEventArgs;
using BraviTra.Core.Models;

namespace BraviTra.Core.SignalR
{
    public class ZoneObservable
        : NotifyPropertyChanged, IDisposable
    {
        private readonly RemoteObservableCollection<Zone> observableCollection;
        private Zone zone;

        /// <summary>
        /// Private, so instances come only from Create; the changing hook is attached before
        /// LoadProperty can set Zone.
        /// </summary>
        ZoneObservable()
        {
            AttachPropertyChanging<ZoneObservable>(m => m.Zone, OnZoneChanging);
        }

        /// <summary>
        /// Releases the zone loaded in Create and stops following the current zone, so a later
        /// Create loads it again through its own client.
        /// </summary>
        public void Dispose()
        {
            this.UnloadProperty(m => m.Zone, m => m.ZoneId);
            DetachPropertyChanging<ZoneObservable>(m => m.Zone, OnZoneChanging);
            if (zone != null)
            {
                zone.PropertyChanged -= Zone_PropertyChanged;
            }
        }

        public Zone Zone
        {
            get => zone;
            private set => SetProperty(ref zone, value, nameof(Zone));
        }

        /// <summary>
        /// Read live from AppState, which Zone_PropertyChanged rewrites with the loaded zone's own
        /// ID.
        /// </summary>
        public Guid? ZoneId => AppState.Instance.Zone?.ID;

        public static async Task<IDisposable> Create(CollectionChangedClient collectionChangedClient)
        {
            if (AppState.Instance.Zone?.ID == null)
                return new NoOpDisposable();

            var d = new ZoneObservable();
            d.LoadProperty(m => m.Zone, collectionChangedClient, "Zones/GetOne", m => m.ZoneId);
            return d;
        }

        private void OnZoneChanging(ZoneObservable observable, PropertyChangingEventArgs args)
        {
            if (args.OldValue is Zone oldZone)
            {
                oldZone.PropertyChanged -= Zone_PropertyChanged;
            }

            if (args.NewValue is Zone newZone)
            {
                newZone.PropertyChanged += Zone_PropertyChanged;
                // Called with null arguments so the new zone is copied straight away rather than
                // on its first change.
                Zone_PropertyChanged(newZone, null);
            }
        }

        private void Zone_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var zone = (Zone)sender;
            if (zone != null)
            {
                // A fresh ZoneItem is assigned on every change instead of editing the existing
                // one.
                AppState.Instance.Zone = new ZoneItem
                {
                    ID = zone.ID,
                    Name = zone.Name,
                    ControlledAreaAccessCode = zone.ControlledAreaAccessCode
                };
            }
        }
    }
}
