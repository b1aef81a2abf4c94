/*
 * Xamarin.Forms view whose MasterViewModel property, once the view is attached to a parent, is
 * bound to the same-named property of the nearest enclosing AdminPage.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels;
using BraviTra.ViewModels;
using Xamarin.Forms;

namespace BraviTra.Pages.DetailPages.AdminPages
{
    public class AdminDetailsPage : ContentView
    {
        private static ILogger log { get { return LogHelper.GetLogger<AdminDetailsPage>(); } }

        public AdminDetailsPage()
        {
        }

        /// <summary>
        /// Null whenever the binding context is not an AdminPageViewModel.
        /// </summary>
        public AdminPageViewModel ViewModel => BindingContext as AdminPageViewModel;

        public static readonly BindableProperty MasterViewModelProperty = BindableProperty.Create(nameof(MasterViewModel), typeof(MasterPageViewModel), typeof(AdminDetailsPage));
        public MasterPageViewModel MasterViewModel
        {
            get { return (MasterPageViewModel)GetValue(MasterViewModelProperty); }
            // The setter is private, so the binding made in OnParentSet supplies the value.
            private set { SetValue(MasterViewModelProperty, value); }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Runs on every parent change, so the binding source follows the view's current
            // ancestor chain.
            var masterPage = this.FindParentOfType<AdminPage>();
            var binding = new Binding(nameof(MasterViewModel), source: masterPage);
            SetBinding(MasterViewModelProperty, binding);
        }
    }
}
