/*
 * Compiled-XAML row view that exposes its binding context as a typed view model.
 */
using BraviTra.Core.ViewModels.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamRow : ContentView
    {
        public TeamRow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns null when BindingContext is unset or not a MonitoringRowViewModel.
        /// </summary>
        public MonitoringRowViewModel ViewModel => BindingContext as MonitoringRowViewModel;
    }
}
