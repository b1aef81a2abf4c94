/*
 * Shows a clock by creating and binding its own view model before loading the XAML, starting the
 * model when the view loads and stopping it when it unloads.
 */
using System;
using BraviTra.Effects;
using BraviTra.ViewModels;
using Xamarin.Forms;

namespace BraviTra.Controls
{
    public partial class ClockView : ContentView
    {
        private readonly ClockViewModel viewModel;

        public ClockView()
        {
            viewModel = new ClockViewModel();
            BindingContext = viewModel;
            InitializeComponent();
        }

        private void ClockView_OnLoaded(object sender, EventArgs e)
        {
            viewModel.Start();
        }

        private void ClockView_OnUnloaded(object sender, EventArgs e)
        {
            viewModel.Stop();
        }
    }
}
