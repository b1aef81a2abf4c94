/*
 * Wizard page whose only code builds the layout declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InvalidSensorPage : IssueReturnWizardPage
{
	public InvalidSensorPage()
	{
		// Builds the XAML-declared controls; removing this leaves the page empty.
		InitializeComponent();
	}
}
