using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.Popups
{
    /// <summary>
    /// The class for the popup view of a monitoring row.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamRowPopup : ContentView
    {
        /// <summary>
        /// Logging
        /// </summary>
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<TeamRowPopup>();

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public TeamRowPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the row view model. May alias to <see cref="ContentView.BindingContext" />.
        /// </summary>
        public MonitoringRowViewModel ViewModel =>
            BindingContext as MonitoringRowViewModel;

        /// <summary>
        /// Gets the master view model.
        /// </summary>
        public MasterPageViewModel MasterViewModel
        {
            get => (MasterPageViewModel)GetValue(MasterViewModelProperty);
            // Only Show assigns this. The value goes through the bindable property so that XAML
            // bindings see it.
            private set => SetValue(MasterViewModelProperty, value);
        }

        /// <summary>
        /// Displays a row popup.
        /// </summary>
        /// <param name="masterViewModel"></param>
        /// <param name="viewModel"></param>
        public static void Show(MasterPageViewModel masterViewModel, MonitoringRowViewModel viewModel)
        {
            // Both values are assigned after the constructor has run InitializeComponent, so the
            // XAML bindings already exist and pick up the values as they are set.
            var popup = new TeamRowPopup()
            {
                BindingContext = viewModel,
                MasterViewModel = masterViewModel
            };

            PopupManager.Show<TeamRowPopup>(popup);
        }

        /// <summary>
        /// Handle the event for the edit sensor button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditSensorButton_Tapped(object sender, EventArgs e)
        {
            // The BindingContext must be a MonitoringRowViewModel. Otherwise ViewModel is null
            // here.
            SensorEditPopup.Show(ViewModel.Sensor);
        }
    }
}
