/*
 * Wizard page where a user number is typed to find the user for an issue or return. On completion
 * the number is searched with a filter built from the current issue or return scope. With zero
 * hits, an error is shown, unless a return is being confirmed and the number equals the sensor's
 * wearer id. A single exact match is selected directly, and any other result opens a sorted
 * selection list. Search failures go to a return or issue failure page listing the exception
 * messages. While the page is current it listens for user activity to mark that interaction has
 * started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.ElectronicDosemeter;
using Sylenix.Linq;
using Humanizer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.Net;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Core.Services;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server;
using Sylenix.Logging.Serilog;
using QualaNor.Client.Shared.Helpers;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LocalizedText = QualaNor.Client.Shared.Resources.BraviTra.LocalizedText;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterUserPage : UserSelectionPage
    {
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<EnterUserPage>();

        /// <summary>
        /// Resolved once in the constructor; its event is subscribed in OnNavigatedTo and removed
        /// in OnNavigatedFrom, so the handler is attached only while this page is shown.
        /// </summary>
        private readonly UserActivityService userActivityService;


        public EnterUserPage(EnterUserPageMode mode) : base(mode)
        {
            InitializeComponent();
            // GetRequiredService throws when the service is not registered, so the page cannot be
            // built without it.
            userActivityService = ServiceLocator.ServiceProvider.GetRequiredService<UserActivityService>();
        }

        #region Properties

        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(EnterUserPage));
        public string ErrorMessage
        {
            get => (string) GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        #endregion

        #region Input

        private void WizardPage_OnLoaded(object sender, EventArgs e)
        {
            FocusEntry();
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            userActivityService.UserActivity -= OnUserActivity;
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            userActivityService.UserActivity += OnUserActivity;
        }

        private void UserNumberEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            ErrorMessage = null;
        }

        private async void UserNumberEntry_Completed(object sender, EventArgs e)
        {
            try
            {
                var viewModel = ViewModel;

                try
                {
                    var userNo = UserNumberTextBox.Text;
                    // ConfigureAwait(true) keeps the continuation on the UI context, which the
                    // later bindable property writes and navigation rely on.
                    await ValidateUserNumber(userNo).ConfigureAwait(true);
                }
                catch (Exception ex)
                {
                    log.Error(m => m("An error occurred when trying to find a user."), ex);
                    // The messages from GetInnerExceptionTree are joined one per line to form the
                    // text shown on the failure page.
                    var errorMessage = ex.GetInnerExceptionTree().Select(m => m.Message).StringJoin(Environment.NewLine);
                    // The failure page type follows the wizard direction: return when ready to
                    // return, otherwise issue.
                    Navigate(() => viewModel.Info.IsReadyToReturn ? new ReturnFailurePage(errorMessage) : new IssueFailurePage(errorMessage));
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when handling the user number entry completed event."), ex);
            }
        }

        #endregion

        #region Behavior

        private async Task ValidateUserNumber(string userNo)
        {
            if (!string.IsNullOrEmpty(userNo))
            {
                // The search is limited to the issue scope when ready to issue, otherwise to the
                // return scope.
                var scope = ViewModel.Info.IsReadyToIssue ?
                        ViewModel.IssueViewModel.GetScope() :
                    ViewModel.ReturnViewModel.GetScope();

                var filter = new UserIndexFilter()
                {
                    ScopeFilterMode = ScopeFilterMode.Default,
                    IsEnabled = true,
                    DomainId = scope.DomainId,
                    CustomerId = scope.CustomerId,
                    FacilityId = scope.FacilityId,
                    SearchTerm = userNo,
                    FilterMode = Settings.Instance.IsExactMatchSearchingEnabled ? FilterMode.ExactMatch : FilterMode.Normal
                };

                var users = default(IReadOnlyCollection<User>);
                try
                {
                    SetIsBusy(true);
                    users = await ViewModel.GetUsers(filter).ConfigureAwait(true);
                }
                finally
                {
                    SetIsBusy(false);
                }

                switch (users.Count)
                {
                    case 0:

                        // A return confirmation may proceed without a matching user record when
                        // the typed number equals the wearer id read from an EPD sensor result;
                        // every other zero-hit case shows "not found".
                        if (PageMode.Equals(EnterUserPageMode.ConfirmUserOnReturn) && ViewModel.Info.IsReadyToReturn && 
                            ViewModel.Info.SensorResult is BaseEpdResult result && 
                            userNo == result.WearerId)
                        {
                            var returnCheckInProgressPage = new ReturnCheckInProgressPage();
                            Navigate(returnCheckInProgressPage);
                        }
                        else
                        {
                            // Uses a custom resource when one exists, otherwise the default text
                            // from LocalizedText.
                            ErrorMessage = CustomResourceManager.GetCustomResourceOrDefault("IssueReturnWizard_EnterUserPage_UserNotFound", typeof(LocalizedText));
                            FocusEntry();
                        }
                        break;
                    // One hit is auto-selected only if its UserNumber equals the typed text
                    // exactly; for example, typing "12" with a single hit "123" still opens the
                    // selection list.
                    case 1 when userNo.Equals(users.ElementAt(0).UserNumber):
                        OnUserSelected(users.ElementAt(0));
                        break;
                    default:
                        // Exact number matches sort first (false orders before true), then entries
                        // are ordered by full name and then by user number.
                        Navigate(() =>
                            new SelectUserPage(PageMode)
                                {
                                    Users = users
                                        .OrderBy(m => m.UserNumber != userNo) //Pin search result on top.
                                        .ThenBy(m => m.FullName)
                                        .ThenBy(m => m.UserNumber)
                                        .ToArray()
                                }
                            );
                        break;
                }
            }
            else if (Keypad.AllowsSkip)
            {
                // An empty entry selects no user when the keypad allows skipping; without that, an
                // empty entry does nothing.
                OnUserSelected(null);
            }
        }

        private void AddUser_Tapped(object sender, EventArgs e)
        {
            // The add-user page receives the same mode, so it continues the same issue or return
            // flow.
            Navigate(() => new AddUserPage(PageMode));
        }
        #endregion

        #region Presentation

        private void FocusEntry()
        {
            UserNumberTextBox.SetValue(Entry.CursorPositionProperty, 0);
            // Selects the whole text, so the next typed number replaces it; null text gives a
            // selection length of 0.
            UserNumberTextBox.SetValue(Entry.SelectionLengthProperty, UserNumberTextBox.Text?.Length ?? 0);
        }

        #endregion

        #region Overrides

        protected override void InputService_PreviewKeyDown(object sender, EventArgs e)
        {
            UserNumberTextBox.Focus();
            base.InputService_PreviewKeyDown(sender, e);
        }

        private void OnUserActivity(object sender, EventArgs e)
        {
            // The flag is set only on the first activity, so the debug line is logged once per
            // wizard view model; other view model types are ignored.
            if (ViewModel is IssueReturnWizardViewModel viewModel)
            {
                if (!viewModel.HasInteractionStarted)
                {
                    log.Debug("User activity detected.");
                    viewModel.HasInteractionStarted = true;
                }
            }
        }
        #endregion
    }
}
