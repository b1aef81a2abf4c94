/*
 * Login view model with added details of the host user and an optional sync interval.
 */
using System;
using QualaNor.Core.Sync.Helpers;

namespace QualaNor.Modules.Sync.Controllers
{
    public class SyncSetupViewModel : LoginViewModel
    {
        public UserDetails? SyncHostUserDetails { get; set; }
        public TimeSpan? SyncInterval { get; set; }
    }
}
