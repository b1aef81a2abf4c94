/*
 * Serves domain records to system administrators and lets them save or reset a domain's sync
 * settings. Reads go through the base controller's context, which the constructor builds. Save
 * opens its own short-lived DomainDbContext from the same provider and options, then copies fields
 * onto a freshly loaded row. The two sync-reset actions change a domain loaded through the base
 * context and pass that object to Save, so what gets stored depends on which fields Save copies.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Logging;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Paging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Sync.Interfaces;
using System.Threading;
using QualaNor.Modules.Enterprise.Models.Filters;

namespace QualaNor.Modules.Enterprise.Controllers;

public class DomainsController : ApiController<DomainDbContext, Domain>
{
    private readonly IAuthContext authContext;
    private readonly IServiceProvider serviceProvider;
    private readonly DbContextOptions<DomainDbContext> options;

    private static ILogger log => LogHelper.GetLogger<DomainsController>();

    /// <summary>
    /// The base controller receives its own context; the provider and options are kept so Save can
    /// build separate contexts with the same configuration.
    /// </summary>
    public DomainsController(IAuthContext authContext, IServiceProvider serviceProvider, DbContextOptions<DomainDbContext> options) : base(new DomainDbContext(serviceProvider, options))
    {
        this.authContext = authContext;
        this.serviceProvider = serviceProvider;
        this.options = options;
    }

    [HttpPost]
    public override ApiResponse<ObservableResponse<Domain>> GetMany(ApiObservableGetter getter)
    {
        // Unlike GetFilteredDomains and Save, a non-administrator gets an unsuccessful response
        // object here rather than a thrown UnauthorizedAccessException.
        if (!authContext.IsSystemAdmin)
            return new ApiResponse<ObservableResponse<Domain>>
            {
                Successful = false,
                Message = "You must be a system administrator to get domain information."
            };

        return base.GetMany(getter);
    }

    [HttpPost]
    public override ApiResponse<ObservableResponse<Domain>> GetOne(ApiObservableGetter getter)
    {
        if (!authContext.IsSystemAdmin)
            return new ApiResponse<ObservableResponse<Domain>>
            {
                Successful = false,
                Message = "You must be a system administrator to get domain information."
            };

        return base.GetOne(getter);
    }


    [HttpPost]
    public Task<ApiResponse<PagingResponse<Domain>>> GetFilteredDomains(PagingRequest<Domain, DomainIndexFilter> request, CancellationToken cancellationToken)
    {
        return ApiResponseBuilder.Create(async () =>
        {
            if (!authContext.IsSystemAdmin)
                throw new UnauthorizedAccessException("You must be a system administrator to get domain information.");

            return await db.Domains.Page(request).Execute(cancellationToken).ConfigureAwait(false);
        });
    }

    public ApiResponse<ObservableResponse<Domain>> GetObservableDomain(ApiObservableGetter getter)
    {
        return base.GetOne(getter);
    }

    [HttpPost]
    public ApiResponse Save(Domain viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            if (!authContext.IsSystemAdmin)
                throw new UnauthorizedAccessException("You must be a system administrator to make changes to a domain.");

            using (var db = new DomainDbContext(serviceProvider, options))
            {
                // An empty ID marks a new domain: it gets a new Guid and is inserted as sent, with
                // every field taken from the view model.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.Domains.Add(viewModel);
                }
                else
                {
                    // First throws if no domain has this ID, so an unknown non-empty ID fails the
                    // save rather than inserting a row.
                    var domain = db.Domains.First(m => m.ID == viewModel.ID);

                    domain.Name = viewModel.Name;
                    domain.DomainName = viewModel.DomainName;
                    domain.SyncHostUrl = viewModel.SyncHostUrl;
                    domain.StyleSheetUrl = viewModel.StyleSheetUrl;

                    domain.CertificateMode = viewModel.CertificateMode;
                    // A subject name is only kept for Custom certificates; for example, switching
                    // a domain from Custom to another mode clears its stored subject name to null.
                    domain.CertificateSubjectName = viewModel.CertificateMode == TlsCertificateMode.Custom
                        ? viewModel.CertificateSubjectName
                        : null;
                    
                    domain.RequireHttpsConnection = viewModel.RequireHttpsConnection;

                    domain.SyncInterval = viewModel.SyncInterval;
                    domain.SyncHostAccessToken = viewModel.SyncHostAccessToken;
                    domain.ClientSyncId = viewModel.ClientSyncId;
                    domain.IsClientOffline = viewModel.IsClientOffline;
                    domain.SyncMode = viewModel.SyncMode;
                }

                db.SaveChanges();
            }
        });
    }

    [HttpPost]
    public ApiResponse DeleteSyncConfiguration(Guid domainId)
    {
        // Single throws when no domain, or more than one, matches the ID.
        var domain = db.Domains.Single(m => m.ID == domainId);
        domain.SyncInterval = null;
        domain.SyncHostUrl = null;
        domain.SyncHostAccessToken = null;
        domain.ClientSyncId = null;
        // Save does not copy the connection dates or ClientToHostConnectionState, so these three
        // nulls reach the database only through the SaveChanges on the controller's context below.
        domain.HostDateDisconnected = null;
        domain.HostDateConnected = null;
        domain.ClientToHostConnectionState = null;
        domain.IsClientOffline = false;
        var response = Save(domain);
        // Save has already stored the fields it copies through its own context; this call persists
        // the remaining changes tracked by the controller's context, and is skipped when Save
        // fails.
        if (response.Successful)
            db.SaveChanges();
        return response;
    }

    [HttpPost]
    public ApiResponse UpgradeSyncConfiguration(Guid domainId)
    {
        var domain = db.Domains.Single(m => m.ID == domainId);
        domain.SyncInterval = null;
        // Both changed fields are among those Save copies, so Save's own context persists them
        // without a further SaveChanges here.
        domain.SyncMode = SyncMode.Queued;
        return Save(domain);
    }
}
