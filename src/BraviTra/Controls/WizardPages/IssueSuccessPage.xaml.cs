/*
 * Final wizard page that, on arrival, shows the asset's captured photo when one exists and then
 * ends the session as successful.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IssueSuccessPage : IssueReturnWizardPage
	{
		public IssueSuccessPage()
		{
			InitializeComponent();
		}
		
		public override bool IsEndPage => true;
		

		public override void OnNavigatedTo()
		{
			base.OnNavigatedTo();

			if (ViewModel?.IssueViewModel?.AssetImageSource != null)
			{
				// The factory wraps the stored bytes in a fresh MemoryStream each time it is
				// invoked, so the image can be reloaded.
				AssetPhoto.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(ViewModel?.IssueViewModel.AssetImageSource));
			}

			// Runs even when no photo exists, ending the session as not failed.
			ViewModel?.EndSession(processFailed: false);
		}
	}
}
