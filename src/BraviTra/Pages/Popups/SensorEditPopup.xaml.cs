using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Resources;
using Sylenix.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.Popups;

/// <summary>
/// Displays a popup to rename a sensor; the new name is saved on the server through the main
/// page's connection.
/// </summary>
[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class SensorEditPopup : ContentView
{
	private static ILogger log => LogHelper.GetLogger< SensorEditPopup >();

	public SensorEditPopup( Sensor sensor )
	{
		ArgumentNullException.ThrowIfNull( sensor );

		InitializeComponent();
		BindingContext = sensor;
		NameEntry.Text = sensor.Name;
	}

	/// <summary>Displays a SensorEditPopup.</summary>
	public static void Show( Sensor sensor )
	{
		PopupManager.Show( new SensorEditPopup( sensor ) );
	}

	private void CancelButton_Tapped( object sender, EventArgs e )
	{
		PopupManager.Hide();
	}

	/// <summary>
	/// A failed save puts the old name back and says so.
	/// </summary>
	private async void SaveButton_Tapped( object sender, EventArgs e )
	{
		var sensor = (Sensor)BindingContext;
		var oldName = sensor.Name;
		var page = Application.Current.MainPage;
		try
		{
			var masterPage = page.Navigation.NavigationStack.OfType< MasterPage >().First();

			sensor.Name = NameEntry.Text;
			await masterPage.ViewModel.Client.SaveSensor( sensor ).ConfigureAwait( true );

			PopupManager.Hide();
		}
		catch ( Exception ex )
		{
			log.Error( m => m( "An error occurred when saving {0}.", sensor.FullName ), ex );
			sensor.Name = oldName;

			await page.DisplayAlert( LocalizedText.SensorEditPopup_Save_Error_Dialog_Title, LocalizedText.SensorEditPopup_Save_Error_Dialog_Message, LocalizedText.OkButtonContent, ex ).ConfigureAwait( true );
		}
	}
}
