/*
 * Serves media server records over HTTP. It offers a paged, filtered listing, an insert-or-update
 * Save, and a mapping of each server to a Select2 option of ID and name. Every action wraps its
 * work in ApiResponseBuilder.Create.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.Video.Models.Filters;
using System.Threading;

namespace QualaNor.Modules.Video.Controllers;

public class MediaServersController(CoreDbContext dbContext) : Select2OptionsApiController<MediaServer, MediaServerIndexFilter>(dbContext)
{
    /// <summary>
    /// The base controller uses this as its query source for the MediaServers table.
    /// </summary>
    protected override IQueryable<MediaServer> DbSet => db.MediaServers;

    [HttpPost]
    public Task<ApiResponse<PagingResponse<MediaServer>>> GetFilteredMediaServers(PagingRequest<MediaServer, MediaServerIndexFilter> request, CancellationToken cancellationToken)
        => ApiResponseBuilder.Create(async () =>
        {
            // Page applies the request's paging and MediaServerIndexFilter to the MediaServers
            // set.
            var response = await this.BuildDbQuery(dbContext => dbContext.MediaServers.Page(request))
                .Subscribe<MediaServer>()
                .Execute(cancellationToken)
                .ConfigureAwait(false);

            return response;
        });

    [HttpPost]
    public ApiResponse Save(MediaServer viewModel) => ApiResponseBuilder.Create(() =>
    {
        // An empty Guid marks a new record. The server generates the ID before the entity is
        // added.
        var isNew = viewModel.ID == Guid.Empty;

        if (isNew)
        {
            viewModel.ID = Guid.NewGuid();

            db.MediaServers.Add(viewModel);
        }
        else
        {
            // First throws InvalidOperationException when no row has this ID. An update therefore
            // never creates a record.
            var mediaServer = db.MediaServers.First(m => m.ID == viewModel.ID);

            mediaServer.Name = viewModel.Name;
            mediaServer.Port = viewModel.Port;
            mediaServer.ContentPort = viewModel.ContentPort;
            mediaServer.Host = viewModel.Host;

            // A null or empty password keeps the stored password. UserName, Token and the other
            // fields below are always overwritten, even with null.
            if (!String.IsNullOrEmpty(viewModel.Password))
            {
                mediaServer.Password = viewModel.Password;
            }

            mediaServer.UserName = viewModel.UserName;
            mediaServer.Token = viewModel.Token;
            mediaServer.AuthenticationType = viewModel.AuthenticationType;
            mediaServer.CustomerId = viewModel.CustomerId;
            mediaServer.FacilityId = viewModel.FacilityId;
        }

        // A single SaveChanges call commits either the insert or the tracked field changes.
        db.SaveChanges();
    });

    protected override Select2Option GetOption(MediaServer item) => new()
    {
        id = item.ID,
        text = item.Name
    };
};
