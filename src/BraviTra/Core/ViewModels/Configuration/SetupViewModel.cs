using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraviTra.Core.Extensions;
using BraviTra.Core.Models;
using BraviTra.Core.Net;
using BraviTra.Pages;
using BraviTra.Resources;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Client.Shared.Interfaces;
using Sylenix.CS.Models;
using Xamarin.Forms;

namespace BraviTra.Core.ViewModels.Configuration
{
    /// <summary>
    /// The first-run setup: which server to use and how, then the pages that licence it, create or
    /// log in to its admin account and choose the zone. Each page gets this same instance.
    /// </summary>
    public class SetupViewModel : NotifyPropertyChanged, IDisposable
    {
        private const string SELF_HOST_SERVER_URL = "https://localhost:4568/";

        public static IReadOnlyList<KeyValuePair<ConnectionMode, string>> CONNECTION_MODE_OPTIONS { get; } = new[]
        {
            new KeyValuePair<ConnectionMode, string>(ConnectionMode.Direct, LocalizedText.GettingStartedPage_Direct),
            new KeyValuePair<ConnectionMode, string>(ConnectionMode.SelfHost, LocalizedText.GettingStartedPage_SelfHost),
            new KeyValuePair<ConnectionMode, string>(ConnectionMode.OfflineSync, LocalizedText.GettingStartedPage_OfflineSync),
        };

        private string serverUrl;
        private string hostServerUrl;
        private bool isSelfHostEnabled;
        private KeyValuePair<ConnectionMode, string> selectedConnectionMode = CONNECTION_MODE_OPTIONS[0];
        private ZoneItem zone;
        private bool isCompleting;
        private bool isValidatingServerUrl;
        private QualaNorClient client;

        public string ServerUrl { get => serverUrl; set => SetProperty(ref serverUrl, value); }

        /// <summary>The host server an offline-sync terminal syncs with.</summary>
        public string HostServerUrl { get => hostServerUrl; set => SetProperty(ref hostServerUrl, value); }

        public bool IsSelfHostEnabled { get => isSelfHostEnabled; set => SetProperty(ref isSelfHostEnabled, value); }

        public KeyValuePair<ConnectionMode, string> SelectedConnectionMode { get => selectedConnectionMode; set => SetProperty(ref selectedConnectionMode, value); }

        public ZoneItem Zone { get => zone; set => SetProperty(ref zone, value); }

        public bool IsCompleting { get => isCompleting; set => SetProperty(ref isCompleting, value); }

        public bool IsValidatingServerUrl { get => isValidatingServerUrl; set => SetProperty(ref isValidatingServerUrl, value); }

        /// <summary>The client for the server being set up; replaced each time the server is checked.</summary>
        public QualaNorClient Client { get => client; private set => SetProperty(ref client, value); }

        public string ApplicationNameAndVersion => ServiceLocator.ServiceProvider.GetService<IPackageInformationService>()?.GetApplicationNameAndVersion();

        /// <summary>
        /// Starts the server on this terminal; the app starts and stops it as the stored flag
        /// changes.
        /// </summary>
        public void StartSelfHostServer()
        {
            AppState.Instance.IsSelfHostEnabled = true;
        }

        /// <summary>
        /// Checks the chosen server and moves on to the page its state calls for: the licence page
        /// when it has no valid licence, otherwise the account page (which creates the first admin
        /// account when there is none). A server that cannot be used throws, with the reason.
        /// </summary>
        public async Task HandleSetupAsync()
        {
            IsValidatingServerUrl = true;
            try
            {
                if (IsSelfHostEnabled)
                {
                    StartSelfHostServer();
                    ServerUrl = SELF_HOST_SERVER_URL;
                }
                else if (!string.IsNullOrEmpty(ServerUrl) && !ServerUrl.Contains("://"))
                {
                    ServerUrl = "https://" + ServerUrl;
                }

                Client?.Dispose();
                Client = new QualaNorClient(new Uri(ServerUrl, UriKind.Absolute), null);
                var result = await Client.ValidateServer().ConfigureAwait(true);

                if (SelectedConnectionMode.Key == ConnectionMode.OfflineSync)
                {
                    var hostCheck = await Client.CheckValidSyncHostUrl(HostServerUrl).ConfigureAwait(true);
                    if (!hostCheck.Successful)
                    {
                        throw new InvalidOperationException(LocalizedText.GettingStartedPage_HostServerNotCompatible);
                    }
                }

                Page nextPage = result?.Compatibility switch
                {
                    ServerCompatibility.InvalidLicense => new SystemLicencePage(this, result.Message),
                    ServerCompatibility.NoAdminAccount => new SystemSetupPage(this, isAdminAccountCreated: false),
                    ServerCompatibility.Compatible => new SystemSetupPage(this, isAdminAccountCreated: true),
                    _ => throw new InvalidOperationException($"The server at '{ServerUrl}' cannot be used: {result?.Compatibility} {result?.Message}"),
                };
                await Application.Current.MainPage.Navigation.PushAsync(nextPage).ConfigureAwait(true);
            }
            finally
            {
                IsValidatingServerUrl = false;
            }
        }

        public void Dispose()
        {
            Client?.Dispose();
        }
    }
}
