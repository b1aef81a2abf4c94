/*
 * Owns a battery view model as its binding context and disposes it on unload.
 */
using System;
using BraviTra.Effects;
using BraviTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatteryView : ContentView
	{
		private readonly BatteryViewModel viewModel;

		public BatteryView()
		{
			viewModel = new BatteryViewModel();

			BindingContext = viewModel;

			InitializeComponent();
		}

		private void BatteryView_OnLoaded(object sender, EventArgs e)
		{
		}

		private void BatteryView_OnUnloaded(object sender, EventArgs e)
		{
			// The field is readonly and created only in the constructor, so a reloaded view keeps
			// this disposed instance.
			viewModel.Dispose();
		}
	}
}
