/*
 * Presents the electronic issue/return wizard as a startup page that keeps the screen awake, and
 * reports whether issue/return can be offered.
 */
using System.Linq;
using Sylenix.Serialization;
using Microsoft.Extensions.Logging;
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Core.ViewModels;
using BraviTra.Core.Net;
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.Reader;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ElectronicIssueReturnPage : DetailPage
{
    /// <summary>
    /// Resolves a logger on each access instead of caching one.
    /// </summary>
    static ILogger log => Sylenix.Logging.LogHelper.GetLogger<ElectronicIssueReturnPage>();

    public ElectronicIssueReturnPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Null when the binding context is another type, because as does not throw.
    /// </summary>
    public MasterPageViewModel ViewModel => BindingContext as MasterPageViewModel;

    public ElectronicIssueReturnWizard Wizard => WizardControl;

    protected override bool IsScreenKeepAliveEnabled
    {
        get { return true; }
    }

    public override bool IsStartupPage
    {
        get { return true; }
    }

    /// <summary>
    /// Needs a registered EpdReaderFactory; a missing licence or sensor list counts as allowed, but
    /// an empty list returns false.
    /// </summary>
    public static bool IsIssueReturnSupported =>
        ServiceProviderServiceExtensions.GetService<EpdReaderFactory>(ServiceLocator.ServiceProvider) != null &&
        (AppState.Instance.LicenceInfo?.LimitToSensorTypes?.Any() ?? true);
}
