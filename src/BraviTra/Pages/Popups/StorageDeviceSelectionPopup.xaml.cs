/*
 * Shows a popup bound to an export view model so the user can confirm a removable storage device.
 * Show builds the view and hands it to PopupManager. OK reads the model's selected device, hides
 * the popup, and then awaits the caller's callback only if a device is chosen. Cancel just hides
 * the popup.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Services.Storage;
using BraviTra.Resources;
using BraviTra.Controls;
using BraviTra.Core.ViewModels;
using Sylenix.Logging;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.Popups;

/// <summary>Displays a popup for the user to select a USB storage device to export the data to.</summary>
[SuppressMessage( "Design", "CA1014:Mark assemblies with CLSCompliantAttribute", Justification = "<Pending>" )]
[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class StorageDeviceSelectionPopup : ContentView
{
	private readonly Func< RemovableStorageDevice, Task > onDeviceSelected;
	/// <summary>
	/// Expression-bodied, so LogHelper is asked for the logger on each access.
	/// </summary>
	private static ILogger log => LogHelper.GetLogger< StorageDeviceSelectionPopup >();

	public StorageDeviceSelectionPopup( ExportViewModel exportViewModel, Func< RemovableStorageDevice, Task > onDeviceSelected )
	{
		ArgumentNullException.ThrowIfNull( exportViewModel );
		ArgumentNullException.ThrowIfNull( onDeviceSelected );

		InitializeComponent();
		BindingContext = exportViewModel;

		this.onDeviceSelected = onDeviceSelected;
	}

	/// <summary>Displays a StorageDeviceSelectionPopup.</summary>
	public static void Show( ExportViewModel exportViewModel, Func< RemovableStorageDevice, Task > onDeviceSelected )
	{
		var sessionFolderSelectionPopup = new StorageDeviceSelectionPopup( exportViewModel, onDeviceSelected );
		PopupManager.Show( sessionFolderSelectionPopup );
	}

	private void CancelButton_Tapped( object sender, EventArgs e )
	{
		PopupManager.Hide();
	}

	private async void OkButton_Tapped( object sender, EventArgs e )
	{
		try
		{
			// A BindingContext that is not an ExportViewModel yields null here, so the callback is
			// skipped.
			var selectedDevice = ( BindingContext as ExportViewModel )?.SelectedStorageDevice;

			// Hiding comes before the await, so the popup closes before the callback runs.
			PopupManager.Hide();

			if (selectedDevice != null)
				await onDeviceSelected( selectedDevice ).ConfigureAwait( true );
		}
		catch ( Exception ex )
		{
			// The handler is async void, so an exception not caught here would escape it
			// unobserved.
			log.Error( "An unexpected error occurred when downloading logs to USB.", ex );
		}
	}
}
