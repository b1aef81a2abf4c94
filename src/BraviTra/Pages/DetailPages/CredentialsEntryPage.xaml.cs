/*
 * Collects a username and password on a page whose binding context is a fresh Login view model. On
 * Next it opens a client to the server address and thumbprint held in AppState, awaits the view
 * model's LogIn, and calls the onOk callback on success. Any exception is logged and its message
 * chain is shown through the bindable ErrorMessage property. The cancel callback is optional, and
 * AllowsCancel reports whether one was given.
 */
using Sylenix;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels.Configuration;
using BraviTra.Resources;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CredentialsEntryPage : DetailPages.Abstractions.DetailPage
    {
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<CredentialsEntryPage>();

        /// <summary>
        /// onCancel may be null, in which case AllowsCancel is false and the Previous button does
        /// nothing.
        /// </summary>
        public CredentialsEntryPage(Action onOk, Action onCancel = null)
        {
            this.onCancel = onCancel;
            this.onOk = onOk;

            InitializeComponent();

            // ViewModel casts BindingContext back to Login, so any other binding context makes
            // ViewModel null and the handlers throw.
            BindingContext = new Login();
        }

        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(
            "ErrorMessage",
            typeof(string),
            typeof(CredentialsEntryPage),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay);

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        /// <summary>
        /// Until set, the stage text shows the localized PIN entry page header.
        /// </summary>
        public static readonly BindableProperty ProcessStageTextProperty = BindableProperty.Create(
            "ProcessStageText",
            typeof(string),
            typeof(CredentialsEntryPage),
            defaultValue: LocalizedText.PinEntryPage_Header,
            defaultBindingMode: BindingMode.OneWay);

        public string ProcessStageText
        {
            get { return (string)GetValue(ProcessStageTextProperty); }
            set { SetValue(ProcessStageTextProperty, value); }
        }

        public Login ViewModel
        {
            get { return BindingContext as Login; }
        }

        private Action onCancel;

        private Action onOk;

        public bool AllowsCancel => onCancel != null;

        #region Event Handlers

        private void PasswordBox_PasswordChanged(object sender, TextChangedEventArgs e)
        {
            var passwordBox = (Entry)sender;
            // The password is copied into the view model on every text change rather than through
            // a binding.
            ViewModel.Password = passwordBox.Text;
        }

        private void UsernameEntry_Completed(object sender, EventArgs e)
        {
            PasswordBox.Focus();
        }

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            onCancel?.Invoke();
        }

        private async void NextButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens while the button is disabled.
                if (NextButton.IsEnabled)
                {
                    // Clears the previous attempt's error before the new attempt.
                    ErrorMessage = null;

                    // The client is disposed once the login attempt ends, whether it succeeded,
                    // failed or threw.
                    using (var client = new QualaNorClient(AppState.Instance.ServerUri, AppState.Instance.ServerThumbprint))
                    {
                        // A false result leaves the page open without calling onOk.
                        if (await ViewModel.LogIn(client))
                        {
                            onOk.Invoke();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when attempting to log in.", ex);
                // Shows one message per exception in the inner exception tree, one per line.
                ErrorMessage = string.Join(Environment.NewLine, ex.GetInnerExceptionTree().Select(m => m.Message));
            }
        }

        #endregion Event Handlers
    }
}
