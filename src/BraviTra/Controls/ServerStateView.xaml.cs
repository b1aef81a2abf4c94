/*
 * Builds a compiled-XAML view whose concurrency description label shows a localized text naming
 * the app's package display name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraviTra.Resources;
using BraviTra.Core;
using BraviTra.Core.Net;
using QualaNor.Client.Shared.Interfaces;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerStateView : ContentView
    {
        public ServerStateView()
        {
            // Must run first, because it creates the named label set below.
            InitializeComponent();

            // The service is resolved at construction time, so it must already be registered
            // before the view is created.
            var mPackageInformationService = ServiceProviderServiceExtensions.GetService<IPackageInformationService>(ServiceLocator.ServiceProvider);
            MaximumConcurrencyDescriptionLabel.Text = string.Format(LocalizedText.IssueReturnPage_MaximumConcurrency_Description,
                                                                    mPackageInformationService.DisplayName);
        }
    }
}
