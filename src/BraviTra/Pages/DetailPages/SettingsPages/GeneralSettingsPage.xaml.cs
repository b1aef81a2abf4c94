/*
 * Settings page that works out at construction whether self-hosting applies, opens a tapped
 * label's text with the system launcher, navigates to a getting-started page and runs an
 * application update. The update handler first stops the qualaNorService if it is starting or
 * started and waits a second, then calls the updater and shows an alert if the update reports
 * failure. Services come from ServiceLocator.ServiceProvider, and each handler logs exceptions
 * instead of letting them escape.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.Services;
using BraviTra.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralSettingsPage : SettingsDetailsPage
    {
        /// <summary>
        /// The getter runs on every access, so a logger is fetched from LogHelper each time log is
        /// used.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<GeneralSettingsPage>();

        private readonly IQualaNorService qualaNorService;

        public GeneralSettingsPage()
        {
            // GetService returns null when the service is not registered, so every later use
            // checks for null.
            qualaNorService = ServiceProviderServiceExtensions.GetService<IQualaNorService>(ServiceLocator.ServiceProvider);

            // Set before InitializeComponent so the value is already in place when the XAML is
            // built; it needs both a resolved service and the app-wide flag.
            IsSelfHostingSupported = qualaNorService != null && AppState.Instance.IsSelfHostingSupported;

            InitializeComponent();
        }

        public bool IsSelfHostingSupported { get; private set; }

        private void ServerUrl_Tapped(object sender, EventArgs args)
        {
            // The cast and the Uri constructor sit outside any try, so a sender that is not a
            // Label or text that is not an absolute URI throws here.
            var lbl = (Label)sender;

            var url = new Uri(lbl.Text);
            // The task is never awaited, so its failures are only logged inside it.
            var task = Task.Run(async () =>
            {
                try
                {
                    // TryOpenAsync returns false when nothing can handle the URL.
                    if (!await Launcher.TryOpenAsync(url))
                    {
                        log.Error(m => m("Unable to open url {0}", url));
                    }
                }
                catch (Exception ex)
                {
                    log.Error(m => m("An error occurred when trying to open url {0}", url), ex);
                }
            });
        }

        /// <summary>
        /// An exception leaving an async void handler cannot be caught by its caller, hence the
        /// catch here.
        /// </summary>
        private async void ChangeServerUrlButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                var gettingStartedPage = ServiceProviderServiceExtensions.GetService<GettingStartedPage>(ServiceLocator.ServiceProvider);
                await Navigation.PushAsync(gettingStartedPage);
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when trying navigate to getting started page.", ex);
            }
        }

        private async void UpdateButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                var updaterService = ServiceProviderServiceExtensions.GetService<UpdaterService>(ServiceLocator.ServiceProvider);
                // With no updater registered, the tap does nothing.
                if (updaterService != null)
                {
                    var button = (VisualElement)sender;
                    try
                    {
                        // Disabling blocks a second tap during the update, and the finally
                        // re-enables the button on every path.
                        button.IsEnabled = false;

                        // Stop the QualaNorService to ensure the update can be performed
                        if (qualaNorService != null)
                        {
                            var status = qualaNorService.Status;
                            if (status == QualaNorServiceState.Starting || status == QualaNorServiceState.Started)
                            {
                                // ConfigureAwait(true) resumes on the UI context, which the button
                                // and alert code after each await needs.
                                await qualaNorService.Stop().ConfigureAwait(true);
                                // Give it time to stop any hardware resources (not done already)
                                await Task.Delay(TimeSpan.FromSeconds(1)).ConfigureAwait(true);
                            }
                        }

                        // CancellationToken.None means the update cannot be cancelled from this
                        // page.
                        var result = await updaterService.Update(CancellationToken.None).ConfigureAwait(true);
                        if (!result.Succeeded)
                        {
                            await App.GetCurrentPage()!.DisplayAlert(
                                LocalizedText.UpdaterService_Error_Dialog_Title,
                                LocalizedText.UpdaterService_Error_Dialog_Message,
                                LocalizedText.OkButtonContent, new InvalidOperationException(result.ErrorMessage)).ConfigureAwait(true);
                        }
                    }
                    finally
                    {
                        button.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Unable to update application.", ex);
            }
        }
    }
}
