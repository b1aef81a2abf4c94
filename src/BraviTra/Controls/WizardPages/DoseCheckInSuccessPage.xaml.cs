/*
 * Marks the end of a wizard flow: after the base navigation handling runs, arriving on this page
 * ends the view model's session, passing false.
 */
namespace BraviTra.Controls.WizardPages
{
    using Forms = Xamarin.Forms;

    [Forms.Xaml.XamlCompilation(Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DoseCheckInSuccessPage
        : IssueReturnWizardPage
    {
        public DoseCheckInSuccessPage()
            : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns true so the wizard treats this as its last page.
        /// </summary>
        public override bool IsEndPage => true;

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            // The null-conditional call skips ending the session when no view model is attached.
            this.ViewModel?.EndSession(false);
        }
    }
}
