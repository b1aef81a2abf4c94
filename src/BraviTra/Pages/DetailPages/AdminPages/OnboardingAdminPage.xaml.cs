/*
 * Admin page whose button opens the onboarding page with the licence's onboarding URL and the app
 * name and version, and logs any failure instead of throwing it.
 */
namespace BraviTra.Pages.DetailPages.AdminPages
{
  using System;
  using System.Threading.Tasks;

  using Microsoft.Extensions.Logging;

  using BraviTra.Core;
  using BraviTra.Core.Extensions;
  using BraviTra.Resources;

  using QualaNor.Client.Shared.Interfaces;

  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;

  using ILogger = Microsoft.Extensions.Logging.ILogger;
  using LogHelper = Sylenix.Logging.LogHelper;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class OnboardingAdminPage
  {
    private static ILogger log => LogHelper.GetLogger<OnboardingAdminPage>();

    public OnboardingAdminPage()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// An async void handler cannot be awaited by its caller, so this catch is where errors from
    /// building or pushing the page are handled.
    /// </summary>
    private async void ShowOnboardingButton_Clicked( object sender, EventArgs e )
    {
      try
      {
        // Completion callback for OnboardingPage that calls GoBack and returns an already
        // completed task.
        Task onCompleted()
        {
          this.Navigation.GoBack();
          return Task.CompletedTask;
        }

        var gettingStartedUrl = AppState.Instance.LicenceInfo.BraviTraOnboardingUrl;
        var appVersion = ServiceLocator.ServiceProvider.GetService<IPackageInformationService>().GetApplicationNameAndVersion();
        var gettingStartedPage = new OnboardingPage( gettingStartedUrl, appVersion, onCompleted );
        // ConfigureAwait(true) resumes on the captured UI context.
        await this.Navigation.PushAsync( gettingStartedPage ).ConfigureAwait( true );
      }
      catch ( Exception ex )
      {
        log.Error( "An error occurred when trying navigate to getting started page.", ex );
      }
    }
  }
}
