/*
 * Lets the user pick a zone during setup and then signs in to it. Zones load when the page
 * appears. The Next button fetches an access token for the chosen zone through the shared
 * SetupViewModel's client. If a token comes back, it copies the setup values into AppState,
 * disposes any existing MasterPage in the background, and replaces the application's main page.
 * Errors from loading or sign-in are logged and their messages are shown in ErrorMessage instead
 * of being thrown.
 */
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Core.ViewModels.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages
{
    /// <summary>
    /// Page which allows the user to select the login zone.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectZonePage : ContentPage
    {
        #region Constructor

        /// <summary>
        /// A property, so a logger is fetched from LogHelper on every access rather than stored
        /// once.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<SelectZonePage>();

        /// <summary>
        /// Shared with the SelectZone binding context, which gets the same instance in the
        /// constructor.
        /// </summary>
        private SetupViewModel setupViewModel;

        /// <summary>
        /// Creates a new instance of the <see cref="SelectZonePage"/> class.
        /// </summary>
        public SelectZonePage(SetupViewModel setupViewModel)
        {
            this.setupViewModel = setupViewModel;

            InitializeComponent();

            // Set after InitializeComponent. ViewModel casts this back and returns null if
            // BindingContext is later replaced with another type.
            BindingContext = new SelectZone(setupViewModel);
        }

        /// <inheritdoc cref="BindableObject.BindingContext"/>
        public Core.ViewModels.Configuration.SelectZone ViewModel => BindingContext as Core.ViewModels.Configuration.SelectZone;

        public SetupViewModel SetupViewModel => setupViewModel;

        /// <summary>
        /// An async void handler, so an exception not caught here would not reach any caller.
        /// </summary>
        private async void Self_Appearing(object sender, EventArgs e)
        {
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so ErrorMessage can be set
                // in the catch.
                await ViewModel.LoadZones().ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when trying to load the zones from the server.", ex);
                // Joins the messages from GetInnerExceptionTree, one per line, for display.
                IEnumerable<string> errorMessages = ex.GetInnerExceptionTree().Select(m => m.Message);
                ErrorMessage.Text = string.Join(Environment.NewLine, errorMessages);
            }
        }

        #endregion

        #region Methods

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            this.Navigation.GoBack();
        }

        private async void NextButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Does nothing while the button is disabled or no zone is selected.
                if (this.NextButton.IsEnabled && this.ViewModel.SelectedZone != null)
                {
                    this.ErrorMessage.Text = null;

                    try
                    {
                        // Reset in the finally block, so the flag clears on failure and on a null
                        // or empty token.
                        setupViewModel.IsCompleting = true;

                        this.setupViewModel.Zone = this.ViewModel.SelectedZone;

                        string accessToken = await this.setupViewModel.Client.GetAccessToken(this.setupViewModel.Zone).ConfigureAwait(true);

                        // A null or empty token leaves the user on this page with no error message
                        // shown.
                        if (!string.IsNullOrEmpty(accessToken))
                        {
                            AppState.Instance.AccessToken = accessToken;
                            AppState.Instance.ServerThumbprint = setupViewModel.Client.LastServerThumbprint;
                            AppState.Instance.ServerUrl = setupViewModel.ServerUrl;
                            AppState.Instance.Zone = setupViewModel.Zone;
                            AppState.Instance.IsSelfHostEnabled = setupViewModel.IsSelfHostEnabled;
                            // AppState is updated only after a token is obtained.
                            AppState.Instance.ConnectionMode = setupViewModel.SelectedConnectionMode.Key;

                            // Only MasterPage instances already on the current main page's
                            // navigation stack are considered.
                            if (Application.Current.MainPage.Navigation.NavigationStack.OfType<MasterPage>().Any(out var masterPage))
                            {
                                // The old page is disposed without being awaited. Failures there
                                // are only logged and never reach the outer catch.
                                _ = System.Threading.Tasks.Task.Run(() =>
                                {
                                    try
                                    {
                                        log.Debug(m => m("Disposing old master page..."), null);
                                        masterPage.Detail?.OnDisappearing(masterPage);
                                        masterPage.ViewModel.Dispose();
                                        log.Debug(m => m("Disposed old master page."), null);
                                    }
                                    catch (Exception er)
                                    {
                                        log.Error(m => m("An error occurred when disposing of old master page."), er);
                                    }
                                });
                            }

                            Application.Current.MainPage = new NavigationPage(await App.GetMainPage().ConfigureAwait(true));

                            // The zone view model is disposed only after the main page has been
                            // replaced.
                            this.ViewModel.Dispose();
                        }
                    }
                    finally
                    {
                        setupViewModel.IsCompleting = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from token retrieval, main page creation and disposal, and
                // shows them like load errors.
                log.Error("An error occurred when attempting to get an access token.", ex);
                IEnumerable<string> errorMessages = ex.GetInnerExceptionTree().Select(m => m.Message);
                ErrorMessage.Text = string.Join(Environment.NewLine, errorMessages);
            }
        }

        #endregion
    }
}
