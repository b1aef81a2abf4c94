/*
 * Compiled XAML resource dictionary whose constructor loads the resources declared in its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraviTra.Controls;

namespace BraviTra.Pages.DetailPages.SettingsPages 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsResources : ResourceDictionary
    {
        public SettingsResources ()
        {
            // Without this call, none of the resources declared in the XAML are added to the
            // dictionary.
            InitializeComponent ();
            
        }
    }
}
