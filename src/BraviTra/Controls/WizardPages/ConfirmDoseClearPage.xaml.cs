/*
 * Wizard page loaded from compiled XAML; its confirm handler passes the base class's Navigate a
 * factory for the next page, and the page overrides IsBluetoothTimeoutSupported to return true.
 */
using System;

using Sylenix.Logging;

using BraviTra.Resources;

using Xamarin.Forms.Xaml;
using Xamarin.Forms;

using Microsoft.Extensions.Logging;

using QualaNor.Client.Shared.Resources.BraviTra;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmDoseClearPage : IssueReturnWizardPage
    {
        static ILogger log => LogHelper.GetLogger<ConfirmDoseClearPage>();

        public ConfirmDoseClearPage()
        {
            InitializeComponent();
        }

        public override bool IsBluetoothTimeoutSupported => true;

        void ConfirmButton_Click(object sender, EventArgs e)
        {
            // A lambda is passed rather than a built page, so ClearInProgressPage is constructed
            // only when Navigate invokes it.
            Navigate(() => new ClearInProgressPage());
        }
    }
}
