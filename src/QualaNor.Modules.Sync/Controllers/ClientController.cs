/*
 * Exposes authorized POST endpoints that drive sync for the injected domain: cancel a running
 * sync, start one, copy the database into a restore point, and download the latest restore point
 * file. Three actions wrap their work in Create to build an ApiResponse. The download action
 * instead returns either the file or a failed JSON response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Options;
using QualaNor.Core.Sync.Helpers;

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using static Sylenix.Mvc.Builders.ApiResponseBuilder;

namespace QualaNor.Modules.Sync.Controllers
{
    [Authorize]
    public class ClientController : Controller
    {
        private readonly Domain domain;
        private readonly IConfiguration configuration;

        public ClientController(Domain domain, IConfiguration configuration)
        {
            this.domain = domain;
            this.configuration = configuration;
        }

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse CancelCurrentSync()
        {
            return Create(() =>
            {
                DbSyncClientSession.CancelCurrentSync();
            });
        }

        [HttpPost]
        public Task<Sylenix.CS.Universal.Classes.ApiResponse> InitiateSync(bool isFirstRun)
        {
            return Create(async () =>
            {
                await SyncHelper.Current.InitiateSync(domain, isFirstRun).ConfigureAwait(false);
            });
        }

        [HttpPost]
        public Sylenix.CS.Universal.Classes.ApiResponse CreateRestorePoint()
        {
            return Create(() =>
            {
                // The copier is given full access to the injected domain's ID and reads its
                // settings from the same configuration.
                var authContext = AuthContext.GetFullDomainAccess(this.domain.ID);
                var copier = new DatabaseCopier(authContext, configuration);
                copier.Copy();
            });
        }

        [HttpPost]
        public ActionResult DownloadRestorePoint()
        {
            var storageDirectory = StorageOptions.ResolveAppDataLocation(configuration);
            // This makes sure the storage directory exists, so GetFiles does not throw before any
            // restore point has been written.
            Directory.CreateDirectory(storageDirectory);
            var directoryInfo = new DirectoryInfo(storageDirectory);
            var backupFiles = directoryInfo
                .GetFiles()
                .Where(m => m.Name.StartsWith("SyncRestorePoint_v2_") && m.Name.EndsWith(".db.gz"))
                .ToArray();

            if (backupFiles.Length == 0)
            {
                return new Sylenix.Mvc.Responses.JsonNetResult(new Sylenix.CS.Universal.Classes.ApiResponse
                {
                    Successful = false,
                    Message = "No restore points found."
                });
            }
            else
            {
                // Takes the file whose name sorts last. For example, with
                // SyncRestorePoint_v2_1.db.gz and SyncRestorePoint_v2_2.db.gz, the second one is
                // returned.
                var backupFile = backupFiles.OrderBy(m => m.Name).Last();
                var contentType = MimeKit.MimeTypes.GetMimeType(backupFile.Name);
                // The opened stream is handed to the file result, which disposes it after the
                // response is written.
                var fileStream = backupFile.OpenRead();
                return this.File(fileStream, contentType, backupFile.Name);
            }
        }
    }
}
