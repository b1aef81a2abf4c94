/*
 * Loads the compiled XAML layout and adds nothing else; every other behaviour comes from
 * MonitoringPage.
 */
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.Resources;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProximityPage : MonitoringPage
    {
        #region Construction

        public ProximityPage()
        {
            InitializeComponent();
        }

        #endregion
    }
}
