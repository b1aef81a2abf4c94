/*
 * Backs the asset admin page with a sensor paginator, and enables or disables a sensor by setting
 * its flag and saving it through the client.
 */
using BraviTra.Core;
using BraviTra.Core.Net;
using BraviTra.Core.Paginators;
using BraviTra.Core.ViewModels.Server;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace BraviTra.ViewModels;

public class AssetAdminPageViewModel : Sylenix.CS.Models.NotifyPropertyChanged
{
  private readonly QualaNorClient client;

  public AssetAdminPageViewModel(QualaNorClient client)
  {
    this.client = client;
    Paginator = new SensorPaginator(client);
  }


  public SensorPaginator Paginator { get; }

  public async Task EnableAsset(Sensor sensor)
  {
    // Set before the await, so a failed save still leaves the local flag changed.
    sensor.IsEnabled = true;
    await client.SaveSensor(sensor).ConfigureAwait(false);
  }

  public async Task DisableAsset(Sensor sensor)
  {
    sensor.IsEnabled = false;
    await client.SaveSensor(sensor).ConfigureAwait(false);
  }
}
