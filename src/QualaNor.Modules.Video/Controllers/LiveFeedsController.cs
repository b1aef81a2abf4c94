/*
 * Serves HTTP POST endpoints for live camera feeds: paged listings, endpoint lookup, pan-tilt-zoom
 * commands, status toggling, deletion and saving. Each action runs its work inside
 * ApiResponseBuilder.Create and goes through the db context held by the base controller. The PTZ
 * actions reload the feed by the posted ID and get a service from PtzServiceCache before sending
 * the command. Save and Delete keep a feed and its status row together: a new feed gets a fresh
 * status, and deleting a feed also removes its status in the same save.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.Video.Models;
using QualaNor.Modules.Video.Models.Filters;
using QualaNor.Modules.Video.Models.PTZ;
using QualaNor.Modules.Video.Services;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Modules.Video.Controllers
{
    public class LiveFeedsController : Select2OptionsApiController<LiveFeed, LiveFeedIndexFilter>
    {
        /// <summary>
        /// Points the base class's DbSet at the live feeds table.
        /// </summary>
        protected override IQueryable<LiveFeed> DbSet => db.LiveFeeds;

        public LiveFeedsController(CoreDbContext dbContext)
            : base(dbContext)
        {
        }

        [HttpPost]
        public async Task<ApiResponse> GetOverview(
            PagingRequest<LiveFeed, LiveFeedIndexFilter> request,
            CancellationToken cancellationToken
        )
        {
            return await ApiResponseBuilder
                .Create(async () =>
                {
                    // The query is untracked but uses identity resolution, so rows in one page
                    // that share a MediaServer or Status get the same instance. Paging is applied
                    // before each feed is projected with its media server and status.
                    return await this
                        .BuildDbQuery<LiveFeedOverviewViewModel>(
                            dbContext =>
                                dbContext
                                    .LiveFeeds.AsNoTrackingWithIdentityResolution()
                                    .Page(request)
                                    .Select(m => new LiveFeedOverviewViewModel
                                    {
                                        LiveFeed = m,
                                        MediaServer = m.MediaServer,
                                        Status = m.Status,
                                    })
                        )
                        .Subscribe<LiveFeed>()
                        .Subscribe<MediaServer>()
                        .Subscribe<Core.DbModels.Video.LiveFeedStatus>()
                        .Execute(cancellationToken)
                        .ConfigureAwait(false);
                })
                .ConfigureAwait(false);
        }

        [HttpPost]
        public ApiResponse<string> GetRtspEndpoint(Guid liveFeedId)
        {
            return ApiResponseBuilder.Create<string>(() =>
            {
                // Single throws when no feed, or more than one feed, has this ID.
                var liveFeed = db.LiveFeeds.Single(m => m.ID == liveFeedId);

                return liveFeed.RtspEndpoint;
            });
        }

        [HttpPost]
        public async Task<ApiResponse> PtzMove(PtzDirections direction, LiveFeed camera)
        {
            return await ApiResponseBuilder
                .Create(async () =>
                {
                    // Only camera.ID is read from the posted body, so the cache is given the
                    // stored record rather than the values the client sent.
                    var liveFeed = db.LiveFeeds.Single(m => m.ID == camera.ID);
                    var ptzService = await PtzServiceCache.GetOrAdd(liveFeed).ConfigureAwait(false);

                    await ptzService.MoveAsync(direction).ConfigureAwait(false);
                })
                .ConfigureAwait(false);
        }

        [HttpPost]
        public async Task<ApiResponse> PtzStop(LiveFeed camera)
        {
            return await ApiResponseBuilder
                .Create(async () =>
                {
                    // The feed is looked up as in PtzMove, so the stop goes to the service
                    // obtained for the same stored feed.
                    var liveFeed = db.LiveFeeds.Single(m => m.ID == camera.ID);
                    var ptzService = await PtzServiceCache.GetOrAdd(liveFeed).ConfigureAwait(false);

                    await ptzService.StopAsync().ConfigureAwait(false);
                })
                .ConfigureAwait(false);
        }

        [HttpPost]
        public async Task<ApiResponse> PtzMicroAdjustment(PtzDirections direction, LiveFeed camera)
        {
            return await ApiResponseBuilder
                .Create(async () =>
                {
                    var liveFeed = db.LiveFeeds.Single(m => m.ID == camera.ID);
                    var ptzService = await PtzServiceCache.GetOrAdd(liveFeed).ConfigureAwait(false);

                    // Unlike MoveAsync, this passes a fixed second argument of 5 on every call,
                    // and the client cannot change it.
                    await ptzService.MicroAdjustment(direction, 5).ConfigureAwait(false);
                })
                .ConfigureAwait(false);
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<LiveFeedIndexRowViewModel>>> GetFilteredLiveFeeds(
            PagingRequest<LiveFeed, LiveFeedIndexFilter> request,
            CancellationToken cancellationToken
        )
        {
            // This uses the same projection as GetOverview but on a tracked query. The task is
            // returned without being awaited, so the caller awaits the builder's result.
            var response = ApiResponseBuilder.Create(async () =>
            {
                return await this
                    .BuildDbQuery<LiveFeedIndexRowViewModel>(
                        dbContext =>
                            dbContext
                                .LiveFeeds.Page(request)
                                .Select(m => new LiveFeedIndexRowViewModel()
                                {
                                    LiveFeed = m,
                                    MediaServer = m.MediaServer,
                                    Status = m.Status,
                                })
                    )
                    .Subscribe<LiveFeed>()
                    .Subscribe<MediaServer>()
                    .Subscribe<Core.DbModels.Video.LiveFeedStatus>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false);
            });

            return response;
        }

        [HttpPost]
        public ApiResponse Toggle(Guid liveFeedStatusId)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The ID is a status row ID, not a feed ID. Each call inverts IsEnabled, so two
                // calls restore the original value.
                var dbItem = db.LiveFeedStatuses.Single(x => x.ID == liveFeedStatusId);

                dbItem.IsEnabled = !dbItem.IsEnabled;

                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse Delete(LiveFeed viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The feed is only marked for removal here. If its status row is missing, Single
                // throws before SaveChanges, so the feed is not deleted either.
                var liveFeed = db.LiveFeeds.Single(x => x.ID == viewModel.ID);

                db.LiveFeeds.Remove(liveFeed);

                var status = db.LiveFeedStatuses.Single(x => x.ID == liveFeed.StatusId);

                db.LiveFeedStatuses.Remove(status);

                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse Save(LiveFeed viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty ID marks a new feed. It gets a fresh ID and a new status row, which are
                // saved with it, and the posted object itself is added.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    viewModel.Status = new Core.DbModels.Video.LiveFeedStatus();

                    db.LiveFeeds.Add(viewModel);
                }
                else
                {
                    // First does not throw on duplicate IDs but still throws when none match.
                    var dbItem = db.LiveFeeds.First(m => m.ID == viewModel.ID);

                    // Every update assigns a new path name from GenerateUniquePathName, even when
                    // no other field changed.
                    dbItem.PathName = LiveFeed.GenerateUniquePathName();
                    dbItem.Name = viewModel.Name;
                    dbItem.RtspEndpoint = viewModel.RtspEndpoint;
                    dbItem.MediaServerId = viewModel.MediaServerId;
                    dbItem.PtzProtocol = viewModel.PtzProtocol;
                    dbItem.PtzIpAddress = viewModel.PtzIpAddress;
                    // A null or empty password keeps the stored one, so a save without it leaves
                    // the current credential. All other fields are overwritten, even with null.
                    if (!string.IsNullOrEmpty(viewModel.PtzPassword))
                    {
                        dbItem.PtzPassword = viewModel.PtzPassword;
                    }
                    dbItem.PtzUserName = viewModel.PtzUserName;

                    dbItem.CustomerId = viewModel.CustomerId;
                    dbItem.FacilityId = viewModel.FacilityId;
                }

                db.SaveChanges();
            });
        }

        protected override Select2Option GetOption(LiveFeed item)
        {
            // Maps the feed to a Select2 option, with the feed's GUID as id and its name as text.
            return new Select2Option() { id = item.ID, text = item.Name };
        }
    }
}
