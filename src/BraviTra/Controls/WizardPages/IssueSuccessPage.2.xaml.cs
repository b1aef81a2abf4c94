/*
 * Wizard page whose visual layout is defined in XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssueSuccessPage : IssueReturnWizardPage
    {
        public IssueSuccessPage()
        {
            // Loads the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
