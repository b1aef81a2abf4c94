/*
 * Login view model with an added optional interval for offline sync setup.
 */
using System;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Helpers;

namespace QualaNor.Modules.Sync.Controllers
{
    public class OfflineSyncSetupViewModel : LoginViewModel
    {
        public TimeSpan? SyncInterval { get; set; }
    }
}
