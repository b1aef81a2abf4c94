/*
 * Login credentials together with the address of the sync host to connect to.
 */
using QualaNor.Core.Sync.Helpers;

namespace QualaNor.Modules.Sync.Controllers
{
    public class LoginViewModel : LoginCredentials
    {
        public string? SyncHostUri { get; set; }
    }
}
