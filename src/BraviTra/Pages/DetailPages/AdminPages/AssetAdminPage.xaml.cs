/*
 * Code-behind for a XAML page that lists sensors through a paginated view model and lets a tap
 * enable or disable one. On gaining a parent it reloads the paginator at its current index. Each
 * tap handler passes the tapped element's bound Sensor to the view model and logs any failure.
 */
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels.Server;
using BraviTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Logger = Sylenix.Logging.LogHelper;

namespace BraviTra.Pages.DetailPages.AdminPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetAdminPage
    {
        /// <summary>
        /// Expression-bodied, so GetLogger is called on every access.
        /// </summary>
        private static ILogger log => Logger.GetLogger<AssetAdminPage>();

        public AssetAdminPage()
        {
            InitializeComponent();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Without a view model there is no paginator to refresh.
            if (ViewModel == null)
            {
                return;
            }
            int currentIndex = ViewModel.AssetAdminPageViewModel.Paginator.CurrentIndex;
            // The returned task is not awaited, so the reload continues after this method returns.
            ViewModel.AssetAdminPageViewModel.Paginator.GoToIndexAsync(currentIndex);
        }

        private async void DisableButton_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Throws InvalidCastException if the tapped element is not bound to a Sensor,
                // which the catch logs.
                Sensor asset = (Sensor)((BindableObject)sender).BindingContext;
                await ViewModel.AssetAdminPageViewModel.DisableAsset(asset).ConfigureAwait(false);
            }
            catch (System.Exception ex)
            {
                log.Error(m => m("An error occurred when disabling an asset."), ex);
            }
        }

        private async void EnableButton_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Sensor asset = (Sensor)((BindableObject)sender).BindingContext;
                await ViewModel.AssetAdminPageViewModel.EnableAsset(asset).ConfigureAwait(false);
            }
            catch (System.Exception ex)
            {
                log.Error(m => m("An error occurred when enabling an asset."), ex);
            }
        }
    }
}
