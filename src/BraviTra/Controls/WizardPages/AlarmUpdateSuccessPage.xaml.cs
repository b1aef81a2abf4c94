/*
 * Terminal wizard page that runs the base arrival handling and then ends the view model's session,
 * passing false.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmUpdateSuccessPage : IssueReturnWizardPage {
        public AlarmUpdateSuccessPage() { InitializeComponent(); }
        public override bool IsEndPage => true;

        public override void OnNavigatedTo() {
            base.OnNavigatedTo();
            // If no view model is attached, ending the session is skipped.
            ViewModel?.EndSession(false);
        }
    }
}
