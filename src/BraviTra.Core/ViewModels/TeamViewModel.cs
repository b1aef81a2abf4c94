/*
 * Feeds the team monitoring page. LoadRows requests the issued records, for the current zone or
 * without a zone argument, as a live collection stored in Records. A property-changing handler on
 * Records moves the collection-changed subscription from the old collection to the new one. That
 * subscription turns added records into TeamRowViewModel rows and removes rows for removed
 * records, while IsLoaded follows whether Records is set.
 */
using BraviTra.Core.ViewModels.Abstractions;
using BraviTra.Core.ViewModels.Configuration;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.SignalR;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Sylenix.CS;
using System.ComponentModel;
using System.Linq;
using Sylenix.Collections.Specialized;
using System.Collections.Specialized;
using Sylenix.Linq;

namespace BraviTra.Core.ViewModels
{
    public class TeamViewModel : MonitoringPageViewModel<TeamRowViewModel>
    {
        public TeamViewModel(MasterPageViewModel masterPageViewModel)
            : base(masterPageViewModel)
        {
            // Attached in the constructor so every later assignment of Records, including the one
            // in LoadRows, moves the collection handler over.
            AttachPropertyChanging<TeamViewModel>(m => m.Records,
                OnRecordsChanging);
        }

        

        public override void Dispose()
        {
            base.Dispose();
            // Clearing Records after base disposal runs OnRecordsChanging, which detaches from the
            // last collection, so its own handler is detached only after that.
            Records = null;
            DetachPropertyChanging<TeamViewModel>(m => m.Records,
                OnRecordsChanging);
        }

        private RemoteObservableCollection<IssueReturnRecord>? records;

        public RemoteObservableCollection<IssueReturnRecord>? Records
        {
            get => records;
            set => SetProperty(ref records, value);
        }

       

        public override bool IsLoaded => Records is not null;

        /// <summary>
        /// The base notification comes first and IsLoaded second, so listeners see Records change
        /// before IsLoaded.
        /// </summary>
        protected override void SendPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            base.SendPropertyChanged(propertyName);
            if(nameof(Records).Equals(propertyName))
            {
                SendPropertyChanged(nameof(IsLoaded));
            }
        }

        private void OnRecordsChanging(Sylenix.CS.EventArguments.PropertyChangingEventArgs args)
        {

            if(args.OldValue is not null)
            {
                ((RemoteObservableCollection<IssueReturnRecord>)args.OldValue).DetachCollectionChanged(OnRecordsCollectionChanged, true);
            }
            if(args.NewValue is not null)
            {
                ((RemoteObservableCollection<IssueReturnRecord>)args.NewValue).AttachCollectionChanged(OnRecordsCollectionChanged, true);
            }
        }

        

        /// <summary>
        /// A Replace event carries both lists, so it removes old rows and adds new ones; a Reset
        /// event carries neither, so Rows is left as it is. For each removed item, the handler
        /// looks for a row whose Record equals it and removes that row; an item with no matching
        /// row is skipped.
        /// </summary>
        private void OnRecordsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems is not null)
            {
                foreach (IssueReturnRecord item in e.OldItems)
                {
                    if (Rows.Any(m => m.Record.Equals(item), out TeamRowViewModel? row))
                    {
                        Rows.Remove(row);
                    }
                }
            }
            if (e.NewItems is not null)
            {
                foreach(IssueReturnRecord item in e.NewItems)
                {
                    // Each new record gets its own row, and every row shares the page's
                    // RealTimeClient.
                    TeamRowViewModel row = new TeamRowViewModel(RealTimeClient, item);
                    Rows.Add(row);
                }
            }
        }

        protected override async Task LoadRows(CollectionChangedClient collectionChangedClient)
        {
            // A zone with a null ID calls the same endpoint without a zone argument.
            // ConfigureAwait(false) means Records may be assigned, and its notifications raised,
            // off the caller's context.
            Records = AppState.Instance.Zone.ID is not null
                ? await collectionChangedClient.CreateCollection<IssueReturnRecord>("IssueReturnRecords/GetIssuedRecordsForZone", AppState.Instance.Zone.ID.Value).ConfigureAwait(false)
                : await collectionChangedClient.CreateCollection<IssueReturnRecord>("IssueReturnRecords/GetIssuedRecordsForZone").ConfigureAwait(false);
        }
    }
}
