/*
 * Sets up the display settings page, gives the display properties list its item template from
 * SectionLoader, and opens an edit popup for a tapped entry's DisplayPropertyConfig together with
 * the page's ViewModel.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Controls;
using BraviTra.Pages.Popups;
using BraviTra.Core.Models.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisplaySettingsPage : SettingsDetailsPage
    {
        private static ILogger log => LogHelper.GetLogger<DisplaySettingsPage>();

        public DisplaySettingsPage()
        {
            InitializeComponent();

            // This must follow InitializeComponent, which creates DisplayPropertiesList from the
            // XAML.
            DisplayPropertiesList.ItemTemplate = SectionLoader();
        }

        private void EditDisplayPropertyConfigButton_Tapped(object sender, EventArgs e)
        {
            // The config to edit is read from the tapped CustomButton's BindingContext.
            DisplayPropertyConfigEditPopup.Show((sender as CustomButton).BindingContext as DisplayPropertyConfig, ViewModel);
        }
    }
} 
