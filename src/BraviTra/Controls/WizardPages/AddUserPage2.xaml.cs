/*
 * Second step of an add-user wizard that collects an optional email address and date of birth,
 * validates them, adds the user through ViewModel.AddUser and then reports the user as selected.
 * OnNavigatedTo has to run before Next is pressed, because it captures the current culture's date
 * format, which both the date placeholder and TryParseDate rely on. Next and Skip both raise
 * IsAdding around the asynchronous add. On any exception they log it and navigate to a failure
 * page that shows every inner exception message. Skip adds the user as bound, without validating
 * the email or reading the date entry.
 */
using System;
using System.Globalization;
using System.Linq;
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Requests;
using BraviTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddUserPage2 : UserSelectionPage
    {
        private static ILogger log => LogHelper.GetLogger<AddUserPage2>();

        /// <summary>
        /// Set in OnNavigatedTo and reused by NextButton_Click, so typed dates are parsed with the
        /// same culture the placeholder was built from.
        /// </summary>
        private DateTimeFormatInfo dateTimeInfo;
        
        public static readonly BindableProperty FormViewModelProperty =
            BindableProperty.Create(nameof(FormViewModel),
                typeof(AddUserViewModel),
                typeof(AddUserPage2));

        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create(nameof(ErrorMessage),
                typeof(string),
                typeof(AddUserPage2));

        public AddUserPage2(AddUserViewModel formViewModel, EnterUserPageMode mode)
            : base(mode)
        {
            InitializeComponent();

            FormViewModel = formViewModel;
        }

        #region Properties

        public AddUserViewModel FormViewModel
        {
            get => (AddUserViewModel)GetValue(FormViewModelProperty);
            set => SetValue(FormViewModelProperty, value);
        }

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        #endregion

        #region Standard Methods

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            // Skip is offered only when a date of birth is not required; FormEntry_TextChanged
            // hides it again as soon as anything is typed.
            FormViewModel.IsSkipVisible = !Settings.Instance.IsUserDOBRequired;            
            
            EmailTextBox.Focus();
            dateTimeInfo = CultureInfo.CurrentCulture.DateTimeFormat;
            // Pairs are collapsed before single letters are doubled so that existing pairs do not
            // become four letters. For "dd.MM.yyyy": upper gives "DD.MM.YYYY", collapsing gives
            // "D.M.YYYY", and doubling gives "DD.MM.YYYY". For "M/d/yyyy": "M/D/YYYY" becomes
            // "MM/DD/YYYY".
            DateEntry.Placeholder = dateTimeInfo.ShortDatePattern
                .ToUpperInvariant()
                .Replace("MM", "M")
                .Replace("DD", "D")
                .Replace("M", "MM")
                .Replace("D", "DD");
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Any edit invalidates an earlier validation error and the option to skip.
        /// </summary>
        private void FormEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Something has changed. Clear the error message
            ErrorMessage = null;
            
            // We have an entry and we're about to change it. The skip isn't valid anymore
            FormViewModel.IsSkipVisible = false;
        }

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            // Clears the email entered on this page so that it does not stay on the shared user
            // object when the previous step is shown.
            FormViewModel.User.EmailAddress = null;
            Frame.GoBack();
        }

        private async void NextButton_Click(object sender, EventArgs e)
        {
            try
            {
                var user = FormViewModel.User;

                // Reset any error messages
                ErrorMessage = null;

                // Email is optional, but if provided, it must be a valid email.
                if (!string.IsNullOrEmpty(user.EmailAddress) && !RegexUtilities.IsValidEmailAddress(user.EmailAddress))
                {
                    ErrorMessage = LocalizedText.AddUserPage_InvalidEmail_ErrorMessage;
                    return;
                }
                
                // If the user has entered a DOB... validate the DOB.
                if (!TryParseDate(DateEntry.Text, dateTimeInfo, out var dob))
                {
                    // An empty date counts as valid and leaves DoB null, so this runs only for
                    // text that does not parse.
                    ErrorMessage = LocalizedText.AddUserPage_InvalidDoB_ErrorMessage;
                    return;
                }
                    
                // Passes validation
                user.DoB = dob;

                try
                {
                    FormViewModel.IsAdding = true;
                    // ConfigureAwait(true) resumes on the captured context, so resetting the
                    // bindable IsAdding and calling OnUserSelected stay on the UI thread. If
                    // AddUser throws, finally still clears IsAdding and the outer catch handles
                    // the exception.
                    await ViewModel.AddUser(user).ConfigureAwait(true);
                }
                finally
                {
                    FormViewModel.IsAdding = false;
                }

                OnUserSelected(user);
            }
            catch (Exception ex)
            {
                log.Error(mMessage =>
                {
                    mMessage("An error occurred when trying to add a user.");
                }, ex);

                // Flattens the exception and its inner exceptions into one text, with each message
                // on its own line, for the failure page.
                var errorMessage = ex.GetInnerExceptionTree().Select(m => m.Message).StringJoin(Environment.NewLine);

                // The page is created through a factory passed to Navigate.
                Navigate(() => new IssueFailurePage(errorMessage));
            }
        }
        
        private async void SkipButton_Click(object sender, EventArgs e)
        {
            try
            {
                var user = FormViewModel.User;

                try
                {
                    FormViewModel.IsAdding = true;
                    // Adds the user as currently bound, which may include an email address that
                    // was never validated.
                    await ViewModel.AddUser(user).ConfigureAwait(true);
                }
                finally
                {
                    FormViewModel.IsAdding = false;
                }

                OnUserSelected(user);
            }
            catch (Exception ex)
            {
                log.Error(mMessage =>
                {
                    mMessage("An error occurred when trying to add a user.");
                }, ex);

                var errorMessage = ex.GetInnerExceptionTree().Select(m => m.Message).StringJoin(Environment.NewLine);

                Navigate(() => new IssueFailurePage(errorMessage));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true with a null value for null or empty input, true with the parsed date when
        /// parsing succeeds, and false otherwise. AssumeLocal treats a date given without a zone as
        /// local time, so with en-US "12/31/2000" yields 31 December 2000.
        /// </summary>
        private static bool TryParseDate(string input, DateTimeFormatInfo dateTimeFormatInfo, out DateTime? value)
        {
            bool valid;

            if (string.IsNullOrEmpty(input))
            {
                valid = true;
                value = null;
            }
            else if (DateTime.TryParse(input, dateTimeFormatInfo, DateTimeStyles.AssumeLocal,
                out var parsedDateTime))
            {
                valid = true;
                value = parsedDateTime;
            }
            else
            {
                valid = false;
                value = null;
            }

            return valid;
        }
        #endregion
    }
}
