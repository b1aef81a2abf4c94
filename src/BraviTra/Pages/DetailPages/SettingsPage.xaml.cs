/*
 * Hosts the settings area: each time it appears it binds a fresh view model and starts an
 * application update check through the master view model. Outside WPF it also refreshes network
 * info on connectivity changes for as long as it is shown. Button taps select a sub-page by its
 * type name, and that choice is kept if no view model is bound yet.
 */
using Autofac;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Controls;
using BraviTra.Core.ViewModels;
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.Pages.DetailPages.SettingsPages;
using BraviTra.ViewModels;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages
{
	[XamlCompilationAttribute(XamlCompilationOptions.Compile)]
	public partial class SettingsPage : DetailPage
	{
		static ILogger log => LogHelper.GetLogger<SettingsPage>();
		/// <summary>
		/// Starting sub-page for the next view model; NavigateTo&lt;SecuritySettingsPage&gt;()
		/// before the page appears makes it open on "SecuritySettingsPage".
		/// </summary>
		string startupPageName = nameof(GeneralSettingsPage);

		public SettingsPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Null until the first OnAppearing, or if BindingContext holds another type.
		/// </summary>
		public SettingsPageViewModel ViewModel => BindingContext as SettingsPageViewModel;

		public MasterPageViewModel MasterViewModel
		{
			get => (MasterPageViewModel)GetValue(MasterViewModelProperty);
			private set => SetValue(MasterViewModelProperty, value);
		}

		public override bool IsPinProtected => true;

		public override void OnAppearing(MasterPage master)
		{
			// A new view model on every appearance, paired with the Dispose in OnDisappearing.
			this.BindingContext = new SettingsPageViewModel { SelectedPageName = startupPageName };

			// Removed in OnDisappearing under the same platform check, so repeated visits don't
			// stack handlers.
			if (Device.RuntimePlatform != "WPF") Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

			master.ViewModel.CheckForApplicationUpdates();
			base.OnAppearing(master);
			MasterViewModel = master.ViewModel;
		}

		public override void OnDisappearing(MasterPage master)
		{
			base.OnDisappearing(master);
			if (Device.RuntimePlatform != "WPF") Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
			// BindingContext still refers to this disposed view model until the next OnAppearing
			// replaces it.
			ViewModel.Dispose();
		}

		private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
		{
			ViewModel.RefreshNetworkInfo();
		}

		private void GeneralButton_Tapped(object sender, System.EventArgs e)
		{
			NavigateTo<GeneralSettingsPage>();
		}

		private void EpdReaderButton_Tapped(object sender, System.EventArgs e)
		{
			NavigateTo<EpdReaderSettingsPage>();
		}

		private void TelemetryReceiverButton_Tapped(object sender, System.EventArgs e)
		{
			NavigateTo<TelemetryReceiverSettingsPage>();
		}

		private void DisplayButton_Tapped(object sender, System.EventArgs e)
		{
			NavigateTo<DisplaySettingsPage>();
		}

		private void SecurityButton_Tapped(object sender, System.EventArgs e)
		{
			NavigateTo<SecuritySettingsPage>();
		}

		private void DiagnosticsButton_Tapped(object sender, System.EventArgs e)
		{
			NavigateTo<DiagnosticsSettingsPage>();
		}

		public void NavigateTo<TSettingsDetailsPage>() where TSettingsDetailsPage : SettingsDetailsPage
		{
			var viewModel = ViewModel;
			// The simple type name is the selection key, matching the nameof form used for the
			// default.
			var pageName = typeof(TSettingsDetailsPage).Name;
			if (viewModel != null)
				viewModel.SelectedPageName = pageName;
			else
				startupPageName = pageName;
		}
	}
}
