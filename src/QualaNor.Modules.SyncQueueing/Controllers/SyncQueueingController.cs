/*
 * Exposes two POST endpoints for sync queueing: an anonymous one returning
 * HostSyncManager.ServerId, and one that loads an observable domain through DomainsController and
 * returns it as sync client connection info.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync;
using QualaNor.Modules.Enterprise.Controllers;

namespace QualaNor.Modules.SyncQueueing.Controllers;

public class SyncQueueingController : Controller {
    private readonly DomainsController domainsController;

    public SyncQueueingController (DomainsController domainsController) {
        this.domainsController = domainsController;
    }

    /// <summary>
    /// AllowAnonymous lets a caller read the server ID without signing in.
    /// </summary>
    [HttpPost]
    [AllowAnonymous]
    public ApiResponse GetSyncServerId () {
        return ApiResponseBuilder.Create(() => HostSyncManager.ServerId);
    }

    [HttpPost]
    public ApiResponse<ObservableResponse<ISyncClientConnectionInfo>> GetConnectionStatus (ApiObservableGetter getter) {
        return ApiResponseBuilder.Create<ObservableResponse<ISyncClientConnectionInfo>> (() => {
            var observableDomainResult = domainsController.GetObservableDomain (getter);

            // A failed domain lookup becomes an exception carrying its message, which
            // ApiResponseBuilder turns into the response.
            if (!observableDomainResult.Successful)
                throw new InvalidOperationException (observableDomainResult.Message);

            var domainResponse = observableDomainResult.Data!;

            // Keeps the domain's ID; a null Items list stays null, and each item must implement
            // ISyncClientConnectionInfo or Cast throws when the items are enumerated.
            return new ObservableResponse<ISyncClientConnectionInfo> {
                ID = domainResponse.ID,
                Items = domainResponse.Items?.Cast<ISyncClientConnectionInfo> ()
            };
        });
    }
}
