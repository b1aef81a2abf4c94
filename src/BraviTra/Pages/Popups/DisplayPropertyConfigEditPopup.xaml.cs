using System;
using BraviTra.Core.Models.Settings;
using BraviTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.Popups;

/// <summary>
/// Displays a popup to choose which measurements a sensor type shows, and how. The choices are
/// made on the settings page's copy of the sensor type's display properties and stored in the
/// settings when the popup is closed.
/// </summary>
[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class DisplayPropertyConfigEditPopup : ContentView
{
	private readonly SettingsPageViewModel settingsViewModel;

	public DisplayPropertyConfigEditPopup( DisplayPropertyConfig displayPropertyConfig, SettingsPageViewModel settingsViewModel )
	{
		ArgumentNullException.ThrowIfNull( displayPropertyConfig );
		ArgumentNullException.ThrowIfNull( settingsViewModel );

		InitializeComponent();
		BindingContext = displayPropertyConfig;

		this.settingsViewModel = settingsViewModel;
	}

	/// <summary>Displays a DisplayPropertyConfigEditPopup.</summary>
	public static void Show( DisplayPropertyConfig displayPropertyConfig, SettingsPageViewModel settingsViewModel )
	{
		PopupManager.Show( new DisplayPropertyConfigEditPopup( displayPropertyConfig, settingsViewModel ) );
	}

	private void OkButton_Tapped( object sender, EventArgs e )
	{
		PopupManager.Hide();
		settingsViewModel.UpdateDisplayProperties();
	}
}
