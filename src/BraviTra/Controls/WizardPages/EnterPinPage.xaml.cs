/*
 * Wizard page that asks an already chosen user for a PIN and, once the view model accepts it,
 * moves the issue or return wizard to its next step. On arrival, a user without a stored PIN hash
 * is sent to a failure page. Completing the entry calls VerifyUserPin with the busy state raised
 * around the call. A rejected PIN shows the response message and reselects the text. An accepted
 * one picks the next page from whether the wizard is returning and whether an asset is already
 * known. Typing clears the error, and any key press focuses the entry.
 */
using System;
using Humanizer;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Resources;
using QualaNor.SensorTypes.Epd;
using BraviTra.Core.Services;
using Sylenix.CS.Universal.Classes;
using Sylenix.Linq;
using Sylenix.Logging.Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterPinPage : IssueReturnWizardPage
    {
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<EnterPinPage>();

        public EnterPinPage(User user)
        {
            InitializeComponent();
            // A null user throws at construction, so the rest of the page reads User without null
            // checks.
            User = user ?? throw new ArgumentNullException(nameof(user), "Enter PIN page must have a user.");
        }

        #region Properties

        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(EnterPinPage));
        public string ErrorMessage
        {
            get => (string) GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        public static readonly BindableProperty UserProperty = BindableProperty.Create(nameof(User), typeof(User), typeof(EnterPinPage));
        public User User
        {
            get => (User) GetValue(UserProperty);
            private set => SetValue(UserProperty, value);
        }

        #endregion

        #region Configuration

        public override void OnNavigatedTo()
        {
            // A blank or whitespace hash means there is nothing to verify a PIN against, so a
            // failure page naming the user is queued; base.OnNavigatedTo still runs afterwards.
            if (string.IsNullOrWhiteSpace(User.PinSaltHash))
            {
                Navigate(() => new IssueFailurePage(string.Format(LocalizedText.IssueReturnWizard_EnterPinPage_NoUserPinWhenPinIsRequired, User.FullName)));
            }

            base.OnNavigatedTo();
        }
        #endregion

        #region Input

        private void WizardPage_OnLoaded(object sender, EventArgs e)
        {
            FocusEntry();
        }

        private void PinEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit clears the message left by a failed verification.
            ErrorMessage = null;
        }

        private async void PinEntry_Completed(object sender, EventArgs e)
        {
            try
            {
                var entry = (Entry)sender;
                var pin = entry.Text;
                var viewModel = ViewModel;

                // An empty entry is ignored: no call is made and no error is shown.
                if (!string.IsNullOrEmpty(pin))
                {
                    var response = default(ApiResponse);
                    try
                    {
                        // The finally block clears the busy state even if VerifyUserPin throws;
                        // such an exception is only logged by the outer catch.
                        SetIsBusy(true);
                        response = await viewModel.VerifyUserPin(User, pin);
                    }
                    finally
                    {
                        SetIsBusy(false);             
                    }

                    if (!response.Successful)
                    {
                        ErrorMessage = response.Message;
                        FocusEntry();
                        return;
                    }

                    // On a return with no asset yet, the asset must be confirmed first; otherwise
                    // the check-in starts directly. On an issue, a missing asset leads to zone
                    // entry, and a known one goes straight to activity entry.
                    if (viewModel.Info.IsReadyToReturn)
                    {
                        Navigate(() => viewModel.ReturnViewModel.Asset == null ?
                            new EnterAssetPage(EnterAssetPageMode.ConfirmAssetOnReturn, false) :
                            new ReturnCheckInProgressPage());
                    }
                    else
                    {
                        Navigate(() => viewModel.IssueViewModel.Asset == null ?
                                new EnterZonePage() :
                                new EnterActivityPage());
                    }
                }
            }
            catch (Exception ex)
            {
                // This is an async void handler, so exceptions are caught and logged here rather
                // than left to escape the event.
                log.Error(m => m("An error occurred when processing the PIN entry completed event."), ex);
            }
        }

        #endregion

        #region Presentation

        private void FocusEntry()
        {
            // With the cursor at 0 and the selection as long as the text, the whole entry is
            // selected, so new digits replace it; for "1234" the selection covers all 4
            // characters, and null text gives length 0.
            PinEntry.SetValue(Entry.CursorPositionProperty, 0);
            PinEntry.SetValue(Entry.SelectionLengthProperty, PinEntry.Text?.Length ?? 0);
        }

        #endregion

        #region Overrides

        protected override void InputService_PreviewKeyDown(object sender, EventArgs e)
        {
            // Focus moves to the PIN entry before the base handler processes the key.
            PinEntry.Focus();
            base.InputService_PreviewKeyDown(sender, e);
        }

        #endregion
    }
}
