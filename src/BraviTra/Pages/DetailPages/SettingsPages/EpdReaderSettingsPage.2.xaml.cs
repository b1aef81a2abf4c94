/*
 * Settings detail page whose shown constructor just builds its XAML-defined layout, compiled ahead
 * of time.
 */
using BraviTra.Core.Helpers;
using BraviTra.Core.Models.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EpdReaderSettingsPage : SettingsDetailsPage
    {
        public EpdReaderSettingsPage()
        {
            // Creates the controls declared in the page's XAML; they are null until this call
            // runs.
            InitializeComponent();
        }
    }
}
