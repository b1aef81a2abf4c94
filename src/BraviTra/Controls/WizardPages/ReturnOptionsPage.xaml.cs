/*
 * Wizard page with two tap handlers, each passing Navigate a lambda that builds the next page: the
 * check-in progress page or the user-entry page.
 */
using System;
using BraviTra.Controls;
using BraviTra.Controls.WizardPages;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnOptionsPage : IssueReturnWizardPage
    {
        public ReturnOptionsPage()
        {
            InitializeComponent();
        }

        private void ReturnBtn_OnTapped(object sender, EventArgs e)
        {
            this.Navigate(() => new ReturnCheckInProgressPage());
        }

        private void SelectUserBtn_OnTapped(object sender, EventArgs e)
        {
            // AssignUserOnReturn sets the mode the user-entry page is built with on this return
            // path.
            this.Navigate(() => new EnterUserPage(EnterUserPageMode.AssignUserOnReturn));
        }
    }
}
