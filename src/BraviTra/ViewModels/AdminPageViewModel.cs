/*
 * Groups the admin subpages into one detail page view model. It builds the activity, user and
 * asset admin view models around the master page's client and tracks which subpage is selected by
 * name.
 */
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels;
using System;
using System.Net.Http;

namespace BraviTra.ViewModels;

public class AdminPageViewModel : DetailPageViewModel, IDisposable
{
  string? selectedPageName;

  public AdminPageViewModel(MasterPageViewModel masterPageViewModel) : base(masterPageViewModel)
  {
    ActivityAdminPageViewModel = new ActivityAdminPageViewModel(masterPageViewModel.Client);
    UserAdminPageViewModel = new UserAdminPageViewModel(masterPageViewModel.Client);
    AssetAdminPageViewModel = new AssetAdminPageViewModel(masterPageViewModel.Client);
  }

  static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<AdminPageViewModel>();

  public void Dispose()
  {
  }

  public ActivityAdminPageViewModel ActivityAdminPageViewModel { get; }

  public UserAdminPageViewModel UserAdminPageViewModel { get; }

  public AssetAdminPageViewModel AssetAdminPageViewModel { get; }

  public string? SelectedPageName
  {
    get => selectedPageName;
    set => SetProperty(ref selectedPageName, value);
  }

  /// <summary>
  /// Both connection hooks are overridden with empty bodies, so server connect and disconnect
  /// events change nothing on this page.
  /// </summary>
  protected override void OnServerConnected()
  {
  }
  protected override void OnServerDisconnected()
  {
  }
}
