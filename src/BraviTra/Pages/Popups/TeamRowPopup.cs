/*
 * Builds the popup's layout from XAML at runtime and exposes a bindable master page view model.
 */
using BraviTra.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.Popups
{
    public partial class TeamRowPopup : ContentView
    {
        public static readonly BindableProperty MasterViewModelProperty =
            BindableProperty.Create("MasterViewModel", typeof(MasterPageViewModel), typeof(App));

        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(TeamRowPopup));
            // Must follow LoadFromXaml, because the named element exists only after loading.
            Self = this.FindByName<ContentView>("Self");
        }
    }
}
