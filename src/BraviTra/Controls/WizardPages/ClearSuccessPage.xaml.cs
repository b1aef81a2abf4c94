/*
 * Wizard end page that, once navigated to, runs the base navigation handling and then asks its
 * view model, if one is set, to end the session with false.
 */
using System.Diagnostics.CodeAnalysis;


using Xamarin.Forms.Xaml;

using static BraviTra.Controls.WizardPages.IssueReturnWizardPage;

namespace BraviTra.Controls.WizardPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClearSuccessPage : IssueReturnWizardPage
    {
        public ClearSuccessPage()
		{
			InitializeComponent();
		}

        public override bool IsEndPage => true;

		/// <inheritdoc />
		public override void OnNavigatedTo()
		{
			base.OnNavigatedTo();

			// The null-conditional call does nothing when no view model is attached.
			ViewModel?.EndSession(false);
		}
	}
}
