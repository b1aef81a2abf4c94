/*
 * Loads the list of zones for a picker through a CollectionChangedClient. It builds that client
 * from the SetupViewModel client's server URI, auth state, HTTP client and certificate thumbprint
 * setting. LoadZones fills Zones, puts an entry standing for all zones at the front and selects
 * it. This class owns the client it builds, so Dispose must be called to dispose it.
 */
using Sylenix.CS;
using Sylenix.CS.Models;
using Sylenix.Linq;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.SignalR;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using BraviTra.Core.Resources;
using BraviTra.Core.Models;

namespace BraviTra.Core.ViewModels.Configuration
{
    public class SelectZone
        : NotifyPropertyChanged, IDisposable
    {
        private readonly SetupViewModel setupViewModel;
        private readonly CollectionChangedClient collectionChangedClient;
        private static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<SelectZone>();

        public SelectZone(SetupViewModel setupViewModel)
        {
            this.setupViewModel = setupViewModel;
            this.collectionChangedClient = new CollectionChangedClient(
                setupViewModel.Client.ServerUri,
                setupViewModel.Client.AuthState,
                setupViewModel.Client.HttpClient,
                setupViewModel.Client.AllowCertificateWithThumbprint);
        }

        public void Dispose()
        {
            collectionChangedClient.Dispose();
        }

        private bool isLoading;

        public bool IsLoading
        {
            get => isLoading;
            set => SetProperty(ref isLoading, value);
        }

        private RemoteObservableCollection<ZoneItem> zones;

        public RemoteObservableCollection<ZoneItem> Zones
        {
            get => zones;
            set => SetProperty(ref zones, value);
        }

        private ZoneItem selectedZone;

        public ZoneItem SelectedZone
        {
            get => selectedZone;
            set => SetProperty(ref selectedZone, value);
        }

        public async Task LoadZones()
        {
            try
            {
                IsLoading = true;
                // IsLoading is true only while this request and the insert run; the finally resets
                // it even when the request throws.
                Zones = await collectionChangedClient.CreateCollection<ZoneItem>("Zones/GetMany");
                // A null ID marks the all-zones entry; TeamViewModel.LoadRows likewise treats a
                // null zone ID as a request without a zone argument.
                ZoneItem all = new ZoneItem { ID = null, Name = LocalizedText.ZoneItem_AllZones};
                // If the request returns null, nothing is inserted, but the all-zones entry is
                // still selected.
                Zones?.Insert(0, all);
                SelectedZone = all;
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
