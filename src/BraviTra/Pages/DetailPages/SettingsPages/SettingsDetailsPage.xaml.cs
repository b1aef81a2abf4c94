using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.ViewModels;
using BraviTra.Core.ViewModels;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
	public class SettingsDetailsPage : ContentView
	{
        static ILogger log => LogHelper.GetLogger<SettingsDetailsPage>();

        public SettingsDetailsPage ()
		{
        }

        /// <summary>
        /// Null while the binding context is unset or of another type.
        /// </summary>
        public SettingsPageViewModel ViewModel => BindingContext as SettingsPageViewModel;

        #region Master View Model

        /// <summary>
        /// One-way, so values flow from the page into this view, never back.
        /// </summary>
        public static readonly BindableProperty MasterViewModelProperty =
            BindableProperty.Create("MasterViewModel",
                typeof(MasterPageViewModel),
                typeof(SettingsDetailsPage),
                null,
                BindingMode.OneWay);

        /// <summary>
        /// Gets or sets the model used as the context for the master UI elements.
        /// </summary>
        public MasterPageViewModel MasterViewModel
        {
            get => (MasterPageViewModel)GetValue(MasterViewModelProperty);
            // Private, so the value comes from the binding to the hosting SettingsPage.
            private set => SetValue(MasterViewModelProperty, value);
        }

        #endregion

        #region Parent

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // bind to parent's MasterViewModel so that in case the binding path is changed,
            // XF will take care about multi-step binding and the real value available in MasterViewModel
            var parent = this.FindParentOfType<SettingsPage>();
            var binding = new Binding("MasterViewModel", source: parent);
            // Runs on every parent change, so this binding replaces the one made for the previous
            // parent.
            SetBinding(MasterViewModelProperty, binding);
        }

        #endregion
    }
}
