/*
 * Wizard step where a confirm button click moves the wizard on to the dose check-in in-progress
 * page.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmDoseCheckInPage : IssueReturnWizardPage
    {
        /// <summary>
        /// Each read calls LogHelper.GetLogger again, so no logger instance is stored.
        /// </summary>
        static ILogger log { get { return LogHelper.GetLogger<ConfirmDoseCheckInPage>(); } }

        public ConfirmDoseCheckInPage() : base()
        {
            InitializeComponent();
        }

        public override bool IsBluetoothTimeoutSupported => true;

        void ConfirmButton_Click(object sender, EventArgs e)
        {
            // Passes a factory, so the next page is built only when Navigate invokes it.
            Navigate(() => new DoseCheckInInProgressPage());
        }
    }
}
