/*
 * Lets the user pick a connection mode (direct, self-host or offline sync) and run the view
 * model's setup step. The page builds a SetupViewModel seeded from the shared AppState. While the
 * page is showing, view-model property changes recompute the bindable CanContinue flag, and
 * AppState's self-hosting support flag picks a default mode. The Next handler runs setup under a
 * cancellation source that the Cancel handler can trigger. The Previous handler either starts the
 * self-host server or clears the self-host flag, then navigates back.
 */
using System;
using System.Linq;
using System.Threading;
using BraviTra.Core;
using BraviTra.Core.ViewModels.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GettingStartedPage : ContentPage
    {
        /// <summary>
        /// The logger is fetched through LogHelper on each access rather than kept in a field.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<GettingStartedPage>();

        /// <summary>
        /// Each Next click creates a new source here, and the Cancel handler reads it; it stays
        /// null until the first click, so Cancel before that does nothing.
        /// </summary>
        private CancellationTokenSource tokenSource;

        public GettingStartedPage()
        {
            InitializeComponent();
            var model = new SetupViewModel
            {
                ServerUrl = AppState.Instance.ServerUrl
            };
            // A blank stored URL is replaced with a local address, so Direct mode can continue
            // without the user typing one.
            if (string.IsNullOrEmpty(model.ServerUrl))
            {
                model.ServerUrl = "localhost:4568";
            }
            BindingContext = model;
        }

        /// <summary>
        /// Members below use this without a null check, so they rely on BindingContext staying a
        /// SetupViewModel.
        /// </summary>
        public SetupViewModel ViewModel => BindingContext as SetupViewModel;

        /// <summary>
        /// The default is false, so the page cannot continue until SetCanContinue first sets it.
        /// </summary>
        public static readonly BindableProperty CanContinueProperty =
            BindableProperty.Create(nameof(CanContinue), typeof(bool), typeof(GettingStartedPage), false);

        public bool CanContinue
        {
            get => (bool)GetValue(CanContinueProperty);
            set => SetValue(CanContinueProperty, value);
        }

        protected override void OnAppearing()
        {
            // With no earlier page on the navigation stack, the Previous button is hidden.
            if (!Navigation.CanGoBack())
            {
                PreviousButton.IsVisible = false;
            }
            // A change to any of these four view-model properties calls SetCanContinue, so
            // CanContinue follows the current mode and URLs.
            ViewModel.AttachPropertyChanged<SetupViewModel>(m => m.ServerUrl, SetCanContinue, true);
            ViewModel.AttachPropertyChanged<SetupViewModel>(m => m.HostServerUrl, SetCanContinue, true);
            ViewModel.AttachPropertyChanged<SetupViewModel>(m => m.IsSelfHostEnabled, SetCanContinue, true);
            ViewModel.AttachPropertyChanged<SetupViewModel>(m => m.SelectedConnectionMode, SetCanContinue, true);
            // AppState is a shared instance, so this handler is detached again in OnDisappearing.
            AppState.Instance.AttachPropertyChanged<AppState>(m => m.IsSelfHostingSupported, OnIsSelfHostingSupportedChanged, true);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            AppState.Instance.DetachPropertyChanged<AppState>(m => m.IsSelfHostingSupported, OnIsSelfHostingSupportedChanged, false);
            ViewModel.DetachPropertyChanged<SetupViewModel>(m => m.IsSelfHostEnabled, SetCanContinue, true);
            ViewModel.DetachPropertyChanged<SetupViewModel>(m => m.ServerUrl, SetCanContinue, true);
            ViewModel.DetachPropertyChanged<SetupViewModel>(m => m.HostServerUrl, SetCanContinue, true);
            ViewModel.DetachPropertyChanged<SetupViewModel>(m => m.SelectedConnectionMode, SetCanContinue, true);
            base.OnDisappearing();
        }

        /// <summary>
        /// Sender and args are ignored, and the current view model is read directly. For example,
        /// Direct with ServerUrl "localhost:4568" gives true, OfflineSync with an empty
        /// HostServerUrl gives false, SelfHost is always true, and any other key leaves false.
        /// </summary>
        private void SetCanContinue(SetupViewModel sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            bool canContinue = false;
            switch (ViewModel.SelectedConnectionMode.Key)
            {
                case ConnectionMode.Direct:
                    canContinue = !string.IsNullOrEmpty(ViewModel.ServerUrl);
                    break;
                case ConnectionMode.SelfHost:
                    canContinue = true;
                    break;
                case ConnectionMode.OfflineSync:
                    canContinue = !string.IsNullOrEmpty(ViewModel.HostServerUrl);
                    break;
            }
            CanContinue = canContinue;
        }

        private void OnIsSelfHostingSupportedChanged(AppState arg1, System.ComponentModel.PropertyChangedEventArgs arg2)
        {
            // When AppState holds no server URL, SelfHost is preselected and self-hosting is
            // turned on. Otherwise the stored connection mode and stored self-host flag are
            // restored.
            var useLocalByDefault = string.IsNullOrEmpty(AppState.Instance.ServerUrl);
            // When self-hosting is unsupported, nothing changes and the current selection stays.
            if (AppState.Instance.IsSelfHostingSupported)
            {
                ViewModel.IsSelfHostEnabled = useLocalByDefault || AppState.Instance.IsSelfHostEnabled;
                ViewModel.SelectedConnectionMode = useLocalByDefault ? SetupViewModel.CONNECTION_MODE_OPTIONS.FirstOrDefault(m => m.Key == ConnectionMode.SelfHost) : SetupViewModel.CONNECTION_MODE_OPTIONS.FirstOrDefault(m => m.Key == AppState.Instance.ConnectionMode);
            }
        }

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            // This reads AppState's flags, not the view model's, so a mode picked on this page but
            // not saved does not decide whether the server starts.
            if (AppState.Instance.IsSelfHostingSupported && AppState.Instance.IsSelfHostEnabled)
            {
                ViewModel.StartSelfHostServer();
            }
            else
            {
                AppState.Instance.IsSelfHostEnabled = false;
            }
            Navigation.GoBack();
        }

        private void CancelButton_Tapped(object sender, EventArgs e)
        {
            tokenSource?.Cancel();
        }

        /// <summary>
        /// The catch keeps a failed setup from escaping this async void handler. Cancel disposes
        /// the setup's client, which cancels its pending calls.
        /// </summary>
        private async void NextButton_Click(object sender, EventArgs e)
        {
            tokenSource = new CancellationTokenSource();
            // Disposing the registration when the handler ends means a later Cancel no longer
            // disposes the client. A null Client makes cancellation a no-op.
            using var cancelRegistration = tokenSource.Token.Register(() => ViewModel.Client?.Dispose());
            try
            {
                await ViewModel.HandleSetupAsync();
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when setting up the server connection.", ex);
                // The failure text is shown in the ErrorMessage label, and the user stays on this
                // page.
                ErrorMessage.Text = ex.Message;
            }
        }

        private void ConnectionModeListBox_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // SelfHost and OfflineSync both turn IsSelfHostEnabled on, and any other mode turns it
            // off. While the page is showing, this change also recomputes CanContinue through the
            // attached handler.
            if (ViewModel.SelectedConnectionMode.Key == ConnectionMode.SelfHost || ViewModel.SelectedConnectionMode.Key == ConnectionMode.OfflineSync)
            {
                ViewModel.IsSelfHostEnabled = true;
            }
            else
            {
               ViewModel.IsSelfHostEnabled = false;
            }
        }
    }
}
