/*
 * Page code for the setup step that creates the first admin account or logs in to an existing one.
 * It keeps the SetupViewModel from the previous step, whose Client carries the login, and binds
 * the form to a CreateAdminUser built on that same instance. When IsAdminAccountCreated is false,
 * Next first checks that the two passwords match and creates the admin. In either case it then
 * logs in and, on success, moves on to zone selection. Failures are shown through ErrorMessage on
 * the page, not in a dialog.
 */
using System;
using BraviTra.Core.ViewModels.Configuration;
using BraviTra.Resources;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages
{
    /// <summary>
    /// Creates the server's first admin account, or logs in to it when the server already has one,
    /// then goes on to choose the zone.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemSetupPage : ContentPage
    {
        private static ILogger log => LogHelper.GetLogger<SystemSetupPage>();

        /// <summary>
        /// Kept so the same setup state, with its connected Client, is handed on to SelectZonePage.
        /// </summary>
        private readonly SetupViewModel setupViewModel;

        public SystemSetupPage(SetupViewModel setupViewModel, bool isAdminAccountCreated = false)
        {
            InitializeComponent();

            this.setupViewModel = setupViewModel;
            IsAdminAccountCreated = isAdminAccountCreated;
            BindingContext = new CreateAdminUser(setupViewModel);
        }

        public CreateAdminUser ViewModel => BindingContext as CreateAdminUser;

        public bool IsAdminAccountCreated { get; }

        /// <summary>
        /// A bindable property, so the page's XAML can show and clear the message as it changes.
        /// </summary>
        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(SystemSetupPage), null, BindingMode.OneWay);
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
                // Cleared first so a message from an earlier attempt does not linger.
                ErrorMessage = null;
                if (!IsAdminAccountCreated)
                {
                    if (!ViewModel.PasswordsAreEqual)
                    {
                        ErrorMessage = LocalizedText.SystemSetupPage_PasswordsNotEqual;
                        return;
                    }

                    // A false result ends the attempt before any login is tried.
                    if (!await ViewModel.CreateAdmin().ConfigureAwait(true))
                    {
                        return;
                    }
                }

                // A newly created account is logged in with the same credentials the user just
                // entered.
                var login = new Login { Username = ViewModel.Username, Password = ViewModel.Password };
                if (await login.LogIn(setupViewModel.Client).ConfigureAwait(true))
                {
                    await Navigation.PushAsync(new SelectZonePage(setupViewModel)).ConfigureAwait(true);
                }
                else
                {
                    ErrorMessage = LocalizedText.Onboarding_Error_InvalidAuthentication;
                }
            }
            catch (Exception ex)
            {
                // Errors from creation, login or navigation all end here, and the exception text
                // becomes the visible message.
                log.Error("An error occurred when setting up the admin account.", ex);
                ErrorMessage = ex.Message;
            }
        }
    }
}
