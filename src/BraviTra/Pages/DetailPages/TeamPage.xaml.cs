/*
 * Monitoring page whose XAML layout is compiled at build time and loaded when the page is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraviTra.Pages.DetailPages.Abstractions;


namespace BraviTra.Pages.DetailPages;
    [XamlCompilation (XamlCompilationOptions.Compile)]


    public partial class TeamPage : MonitoringPage
    {
        public TeamPage()
        {
            InitializeComponent();
        }
    }
