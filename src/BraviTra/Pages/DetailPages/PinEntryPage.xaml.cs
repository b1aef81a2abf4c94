/*
 * A gate page that runs a callback once the user enters the expected PIN. The expected PIN
 * defaults to the supervisor PIN from settings. The Completed event and the OK button each compare
 * the typed PIN with it. A match invokes onOk. A mismatch shows a localized error and selects the
 * typed text. Cancel is offered only when a cancel callback was supplied. The user can also switch
 * to a credentials page, which receives the same callbacks.
 */
using System;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Services;
using BraviTra.Core.ViewModels;
using BraviTra.Core;
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinEntryPage : DetailPage
    {
        #region Private fields

        /// <summary>
        /// Null means cancelling is not offered; AllowsCancel reports this, and CancelButton_Click
        /// then does nothing.
        /// </summary>
        private readonly Action onCancel;
        private readonly Action onOk;
        /// <summary>
        /// When null or empty, both submit paths accept any input without comparing.
        /// </summary>
        private readonly string comparisonPin;

        #endregion

        #region Private properties

        private static ILogger log => LogHelper.GetLogger<PinEntryPage>();

        #endregion

        #region Construction

        /// <summary>
        /// Every overload routes to the four-argument constructor. Those without an explicit PIN
        /// read Settings.Instance.SupervisorPin once, at construction, so later changes to the
        /// setting don't reach an open page.
        /// </summary>
        public PinEntryPage(Action onOk)
            : this(onOk, null, Settings.Instance.SupervisorPin) { }

        public PinEntryPage(Action onOk, string comparisonPin)
            : this(onOk, null, comparisonPin) { }

        public PinEntryPage(Action onOk, Action onCancel)
            : this(onOk, onCancel, Settings.Instance.SupervisorPin) { }

        /// <summary>
        /// The fields are assigned before InitializeComponent runs.
        /// </summary>
        public PinEntryPage(Action onOk, Action onCancel, string comparisonPin)
        {
            this.onCancel = onCancel;
            this.onOk = onOk;
            this.comparisonPin = comparisonPin;

            InitializeComponent();
        }

        #endregion

        public static readonly BindableProperty ErrorMessageProperty
            = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(PinEntryPage));

        #region Public properties

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        /// <summary>
        /// The header defaults to a localized resource string until a caller sets it.
        /// </summary>
        public static readonly BindableProperty ProcessStageTextProperty
            = BindableProperty.Create(nameof(ProcessStageText), typeof(string), typeof(PinEntryPage),
                                      LocalizedText.PinEntryPage_Header);
        public string ProcessStageText
        {
            get { return (string)GetValue(ProcessStageTextProperty); }
            set { SetValue(ProcessStageTextProperty, value); }
        }

        public static readonly BindableProperty PinProperty
            = BindableProperty.Create(nameof(Pin), typeof(string), typeof(PinEntryPage));

        public string Pin
        {
            get { return (string)GetValue(PinProperty); }
            set { SetValue(PinProperty, value); }
        }

        public static readonly BindableProperty IsEnteringCredentialsAllowedProperty
            = BindableProperty.Create(nameof(IsEnteringCredentialsAllowed), typeof(bool), typeof(PinEntryPage));

        public bool IsEnteringCredentialsAllowed
        {
            get { return (bool)GetValue(IsEnteringCredentialsAllowedProperty); }
            set { SetValue(IsEnteringCredentialsAllowedProperty, value); }
        }

        /// <summary>
        /// This is null whenever the binding context is not a MasterPageViewModel.
        /// </summary>
        public MasterPageViewModel ViewModel => BindingContext as MasterPageViewModel;

        public bool AllowsCancel => onCancel != null;

        #endregion

        #region Private methods

        #region Event handlers

        private void PinNumberEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            ErrorMessage = null; //Clear the error if it was set.
        }

        private void PinNumberEntry_Completed(object sender, EventArgs e)
        {
            // An empty Pin is ignored here, so pressing enter on a blank entry does nothing. For
            // example, with comparisonPin "1234", typing "1234" runs onOk, while "1243" sets the
            // error and selects the text.
            if (!string.IsNullOrEmpty(Pin))
            {
                // The comparison is culture-aware and case-sensitive.
                if (string.IsNullOrEmpty(comparisonPin) || string.Equals(Pin, comparisonPin, StringComparison.CurrentCulture))
                {
                    onOk();
                    return;
                }
                ErrorMessage = LocalizedText.PinEntryPage_IncorrectPin;
                FocusEntry();
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            onCancel?.Invoke();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Unlike Completed, this path has no empty check: a blank Pin against a non-empty
            // comparison PIN shows the error.
            if (string.IsNullOrEmpty(comparisonPin) || string.Equals(Pin, comparisonPin, StringComparison.CurrentCulture))
            {
                onOk();
                return;
            }
            ErrorMessage = LocalizedText.PinEntryPage_IncorrectPin;
            FocusEntry();
        }

        /// <summary>
        /// Moving the cursor to 0 and selecting the full length highlights the whole entry, so the
        /// next keystroke replaces the wrong PIN. For "12345" the selection covers positions 0 to
        /// 5; a null Text gives length 0.
        /// </summary>
        private void FocusEntry()
        {
            PinNumberTextBox.SetValue(Entry.CursorPositionProperty, 0);
            PinNumberTextBox.SetValue(Entry.SelectionLengthProperty, PinNumberTextBox.Text?.Length ?? 0);
        }

        protected override void InputService_PreviewKeyDown(object sender, EventArgs e)
        {
            // Focus moves to the PIN box before the base handling, so a key pressed anywhere on
            // the page lands in the entry.
            PinNumberTextBox.Focus();

            base.InputService_PreviewKeyDown(sender, e);
        }

        private void EnterCredentialsButton_Clicked(object sender, EventArgs e)
        {
            // The credentials page receives the same callbacks, so a success or cancel there
            // triggers the same actions as on this page.
            CredentialsEntryPage page = new(onOk, onCancel);
            Master.NavigateTo(page, false);
        }

        #endregion

        #endregion
    }
}
