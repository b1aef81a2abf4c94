/*
 * Backs a user administration page: pages through users via the client, and enables or disables a
 * user by setting its flag and saving it to Users/Save.
 */
using System.Threading.Tasks;
using Sylenix.CS.Models;
using BraviTra.Core.Net;
using BraviTra.Core.Paginators;
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.ViewModels;

public class UserAdminPageViewModel : NotifyPropertyChanged
{
    private readonly QualaNorClient client;

    public UserPaginator Paginator { get; }

    public UserAdminPageViewModel(QualaNorClient client)
    {
        this.client = client;

        Paginator = new UserPaginator(client);
    }

    public async Task EnableUser(User user)
    {
        // The flag is set before saving, so a failed save leaves the local object changed.
        user.IsEnabled = true;
        await client.SaveEntity(user, "Users/Save").ConfigureAwait(false);
    }

    public async Task DisableUser(User user)
    {
        user.IsEnabled = false;
        await client.SaveEntity(user, "Users/Save").ConfigureAwait(false);
    }
}
