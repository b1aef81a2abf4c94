/*
 * Admin page that shows activities through a view model paginator, reloading the current page when
 * the page gets a parent. Tapping a row's button reads the tapped Activity from that button's
 * binding context and asks the view model to disable or enable it. Errors are logged rather than
 * rethrown.
 */
using System;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels.Server;
using BraviTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.AdminPages;

[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class ActivityAdminPage : AdminDetailsPage
{
	private static ILogger log => LogHelper.GetLogger<ActivityAdminPage>();

	public ActivityAdminPage()
	{
		InitializeComponent();
	}

	protected override void OnParentSet()
	{
		base.OnParentSet();
		// With no view model yet, there is no paginator to reload.
		if ( ViewModel == null )
			return;
		var pageIndex = ViewModel.ActivityAdminPageViewModel.Paginator.CurrentIndex;
		// Re-requests the page already shown so the list refreshes; the task is not awaited.
		ViewModel.ActivityAdminPageViewModel.Paginator.GoToIndexAsync( pageIndex );
	}

	private async void DisableButton_Tapped( object? sender, EventArgs e )
	{
		try
		{
			// A sender whose binding context is not an Activity makes this cast throw, which lands
			// in the catch below.
			var row = (Activity) ( (BindableObject) sender )!.BindingContext;
			await ViewModel.ActivityAdminPageViewModel.DisableActivity( row ).ConfigureAwait( false );
		}
		catch ( Exception ex )
		{
			// Exceptions must be caught here because an async void handler has no caller to
			// receive them.
			log.Error( m => m( "An error occurred when disabling an activity." ), ex );
		}
	}

	private async void EnableButton_Tapped( object? sender, EventArgs e )
	{
		try
		{
			var row = (Activity) ( (BindableObject) sender )!.BindingContext;
			await ViewModel.ActivityAdminPageViewModel.EnableActivity( row ).ConfigureAwait( false );
		}
		catch ( Exception ex )
		{
			log.Error( m => m( "An error occurred when enabling an activity." ), ex );
		}
	}
}
