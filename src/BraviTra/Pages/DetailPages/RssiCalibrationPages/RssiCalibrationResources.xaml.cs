/*
 * Code-behind for a XAML-compiled resource dictionary whose constructor loads the resources
 * declared in its XAML.
 */
namespace BraviTra.Pages.DetailPages.RssiCalibrationPages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RssiCalibrationResources : ResourceDictionary
{
    public RssiCalibrationResources()
    {
        // Without this call, the entries declared in the XAML are never added to the dictionary.
        this.InitializeComponent();
    }
}
