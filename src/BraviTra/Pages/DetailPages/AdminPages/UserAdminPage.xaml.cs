/*
 * Admin page for a paged user list, where an admin can enable or disable a user by tapping a
 * control in that user's row. When the page gets a parent, it reloads the paginator's current
 * page. The tap handlers take the user from the tapped view and pass it to the view model.
 */
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels.Server;
using BraviTra.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Sylenix.Logging;


#pragma warning disable CS1591, SA1600
namespace BraviTra.Pages.DetailPages.AdminPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAdminPage : AdminDetailsPage
    {
        /// <summary>
        /// The property asks LogHelper for the logger each time it is read.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<UserAdminPage>();

        public UserAdminPage()
        {
            InitializeComponent();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // The view model may not be set yet when a parent is assigned, so the refresh is
            // skipped.
            if (ViewModel == null)
            {
                return;
            }

            int index = ViewModel.UserAdminPageViewModel.Paginator.CurrentIndex;
            // This reloads the same page index, which refreshes the data without moving the
            // position. The returned task is not awaited.
            ViewModel.UserAdminPageViewModel.Paginator.GoToIndexAsync(index);
        }

        private async void DisableButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The sender's BindingContext is expected to be that row's User. A failed cast
                // throws and is logged below.
                var user = (User)((Xamarin.Forms.View)sender).BindingContext;
                await ViewModel.UserAdminPageViewModel.DisableUser(user).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // This is an async void handler, so catching here keeps exceptions from escaping
                // past it.
                log.Error(m => m("An error occurred when disabling an user."), ex);
            }
        }

        private async void EnableButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                var user = (User)((Xamarin.Forms.View)sender).BindingContext;
                await ViewModel.UserAdminPageViewModel.EnableUser(user).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when enabling an user."), ex);
            }
        }
    }
}
#pragma warning restore CS1591, SA1600
