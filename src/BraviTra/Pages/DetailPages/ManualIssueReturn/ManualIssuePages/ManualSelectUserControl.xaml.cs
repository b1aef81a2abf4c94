/*
 * Xamarin.Forms content view whose layout comes from its compiled XAML, plus a click handler for
 * an exit button.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.ManualIssueReturn.ManualIssuePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualSelectUserControl : ContentView
    {
        public ManualSelectUserControl()
        {
            // Builds the elements declared in the XAML; they do not exist until this runs.
            InitializeComponent();
        }

        private void ExitButton_Clicked(object sender, EventArgs e)
        {
            var page = this.FindParentOfType<ManualIssueReturnPage>();
        }
    }
}
