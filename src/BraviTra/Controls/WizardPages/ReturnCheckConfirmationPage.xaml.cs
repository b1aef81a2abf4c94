/*
 * Shows the outcome of a return check as a wizard step and lets the user continue or decline. The
 * check result comes in through a two-way bindable property and must be set before Decline is
 * pressed. Decline logs the result's failure message and moves to a failure page carrying that
 * message, while Next steps the frame forward.
 */
using System;

using Microsoft.Extensions.Logging;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraviTra.Core.Net;

using Sylenix.Logging;
using SkiaSharp;
using BraviTra.Core;
using Plugin.DeviceInfo;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Resources.BraviTra;
using BraviTra.Resources;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnCheckConfirmationPage : IssueReturnWizardPage
    {
        static ILogger log => LogHelper.GetLogger<ReturnCheckConfirmationPage>();

        /// <summary>
        /// The default is null, and the binding is two-way, so a value set on the page flows back
        /// to the bound source.
        /// </summary>
        public static readonly BindableProperty ReturnCheckResultProperty = BindableProperty.Create("ReturnCheckResult", typeof(ReturnCheckResult),     typeof(ReturnCheckConfirmationPage), null, BindingMode.TwoWay );

        public ReturnCheckConfirmationPage()
        {
            InitializeComponent();
        }

        public ReturnCheckResult ReturnCheckResult
        {
            get => (ReturnCheckResult)GetValue(ReturnCheckResultProperty);
            set => SetValue(ReturnCheckResultProperty, value);
        }

        private void DeclineButton_Click(object sender, EventArgs e)
        {
            // Cancel return, navigate to the failure page
            var errorMessage = ReturnCheckResult.FailureMessage;
            // The asset name is read with null-conditional access, so a missing view model or
            // asset still logs the message, just without a name.
            log.Error(m => m("Failed to return {0}. {1}", ViewModel?.ReturnViewModel?.Asset?.FullName, errorMessage));
            // The failure page gets the same message text that was just logged.
            Navigate( () => new ReturnFailurePage(errorMessage) );
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            // Continue, navigate forward
            Frame.GoForward();
        }
    }
}
