/*
 * Handles the licence step of a setup flow. A licence key comes either from the bound view model
 * (Next button) or from a picked file read as UTF-8, and both paths run OnLicenseKeyChanged. That
 * method applies the licence through LicenceViewModel and, on success, asks the server for licence
 * info to decide whether OnboardingPage comes before SystemSetupPage. Failures are logged and
 * shown through ErrorMessage, and the SetupViewModel is shared with the licence view model and the
 * next pages.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Sylenix;
using Sylenix.Logging;

using Microsoft.Extensions.Logging;

using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;

using BraviTra.Core;
using BraviTra.Core.ViewModels.Configuration;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemLicencePage : ContentPage
    {
        private static ILogger log => LogHelper.GetLogger<SystemSetupPage>();

        private readonly SetupViewModel setupViewModel;

        public SystemLicencePage(SetupViewModel setupViewModel, string errorMessage = null)
        {
            InitializeComponent();

            this.setupViewModel = setupViewModel;
            ErrorMessage = errorMessage;
            // ViewModel reads this binding context. If it is replaced with another type, ViewModel
            // returns null.
            BindingContext = new LicenceViewModel(this.setupViewModel);
        }

        public LicenceViewModel ViewModel => BindingContext as LicenceViewModel;

        /// <summary>
        /// Defaults to null, and setting it back to null clears the shown error.
        /// </summary>
        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(SystemLicencePage), null, BindingMode.OneWay);
        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            Navigation.GoBack();
        }

        private async void NextButton_Click(object sender, EventArgs e)
        {
            try
            {
                // A click on a disabled Next button does nothing.
                if (NextButton.IsEnabled)
                {
                    await OnLicenseKeyChanged()
                        .ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when attempting to set system licence.", ex);

                // Shows the messages of the exception and its inner exceptions, one per line.
                ErrorMessage = string.Join(Environment.NewLine, ex.GetInnerExceptionTree().Select(m => m.Message));
            }
        }

        private async void SelectLicenceButton_Click(object sender, EventArgs e)
        {
            try
            {
                // WPF takes one dialog filter string, UWP takes a list of patterns, and other
                // platforms get no filter.
                string[] allowedTypes = Device.RuntimePlatform switch
                {
                    Device.WPF => new[] { "Licence Files (*.txt, *.xml)|*.txt;*.xml|All Files (*.*)|*.*" },
                    Device.UWP => new[] { "*.xml", "*.txt", "*.*" },
                    _ => new string[0]
                };

                // A picker registered with the service provider wins; otherwise the plugin's
                // default picker is used.
                IFilePicker picker = ServiceProviderServiceExtensions.GetService<IFilePicker>(ServiceLocator.ServiceProvider)
                    ?? CrossFilePicker.Current;
                FileData fileData = await picker.PickFile(allowedTypes);
                // A null result means no file was chosen, so the key and page stay unchanged.
                if (fileData is not null)
                {
                    ViewModel.LicenceKey = Encoding.UTF8.GetString(fileData.DataArray);

                    await OnLicenseKeyChanged()
                        .ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when attempting to set system licence.", ex);

                ErrorMessage = string.Join(Environment.NewLine, ex.GetInnerExceptionTree().Select(m => m.Message));
            }
        }

        private async Task OnLicenseKeyChanged()
        {
            // Clears any earlier error so a stale message does not remain after a successful
            // retry.
            ErrorMessage = null;

            if (await ViewModel.SetLicence()
                .ConfigureAwait(true))
            {
                // Called directly, and also passed to OnboardingPage as its completion callback,
                // so both paths end on SystemSetupPage with the same setup view model.
                async Task onOnboardingComplete()
                {
                    SystemSetupPage page = new SystemSetupPage(setupViewModel);
                    await Navigation.PushAsync(page)
                        .ConfigureAwait(true);
                }

                BraviTra.Core.Net.LicenceInfo licenceInfo = await setupViewModel.Client.GetServerLicense();
                // A null or empty onboarding URL skips onboarding.
                if (string.IsNullOrEmpty(licenceInfo.BraviTraOnboardingUrl))
                {
                    await onOnboardingComplete()
                        .ConfigureAwait(true);
                }
                else
                {
                    OnboardingPage page = new OnboardingPage(licenceInfo.BraviTraOnboardingUrl, setupViewModel.ApplicationNameAndVersion, onOnboardingComplete);
                    await Navigation.PushAsync(page)
                        .ConfigureAwait(true);
                }
            }
        }
    }
}
