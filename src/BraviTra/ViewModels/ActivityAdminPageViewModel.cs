/*
 * Backs the activity admin page with a paginator over activities, and enables or disables an
 * activity by setting its flag and saving it through the shared client.
 */
using BraviTra.Core.Net;
using BraviTra.Core.Paginators;
using BraviTra.Core.ViewModels.Server;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace BraviTra.ViewModels;

public class ActivityAdminPageViewModel : Sylenix.CS.Models.NotifyPropertyChanged
{
  private readonly QualaNorClient client;

  public ActivityAdminPageViewModel(QualaNorClient client)
  {
    this.client = client;
    Paginator = new ActivityPaginator(client);
  }

  public ActivityPaginator Paginator { get; }

  public async Task EnableActivity(Activity activity)
  {
    // The flag is changed on the passed object before the await, so it stays changed locally even
    // if the save throws.
    activity.IsEnabled = true;
    await client.SaveEntity(activity, "Activities/Save").ConfigureAwait(false);
  }

  public async Task DisableActivity(Activity activity)
  {
    activity.IsEnabled = false;
    await client.SaveEntity(activity, "Activities/Save").ConfigureAwait(false);
  }
}
