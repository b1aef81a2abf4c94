/*
 * Loads the wizard's shared resource dictionary, filled from its markup by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WizardResources : ResourceDictionary
    {
        public WizardResources()
        {
            InitializeComponent();
        }
    }
}
