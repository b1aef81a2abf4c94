/*
 * Lists and creates report subscriptions over the core database context. The listing limits
 * non-admins to subscriptions targeted at themselves, pages the result and pairs each subscription
 * with its target user. Creating a subscription converts the start time to UTC and always targets
 * the current user before saving.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Reporting.Extensions;
using QualaNor.Modules.Reporting.Models;
using QualaNor.Modules.Reporting.Models.Filters;
using System.Runtime.CompilerServices;

namespace QualaNor.Modules.Reporting.Controllers
{
    /// <summary>
    /// One listing row; User stays null when the subscription's target is not a person.
    /// </summary>
    [JSViewModel]
    public class ReportSubscriptionsIndexRowViewModel
    {
        public ReportSubscription ReportSubscription { get; set; }
        public User? User {  get; set; }
    }

    public class ReportSubscriptionsController : ApiController<ReportSubscription>
    {
        public ReportSubscriptionsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        [HttpPost]
        public async Task<ApiResponse<PagingResponse<ReportSubscriptionsIndexRowViewModel>>> GetFilteredReportSubscriptions(PagingRequest<ReportSubscription, ReportSubscriptionIndexFilter> request, CancellationToken cancellationToken)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                return await this.BuildDbQuery(dbContext =>
                {
                    IQueryable<ReportSubscription> subscriptions = dbContext.ReportSubscriptions;

                    if (!dbContext.Auth.IsSystemAdmin)
                    {
                        // Only subscriptions whose target is a person with the caller's user id
                        // pass; other target kinds drop out, and an authenticated user id is
                        // required.
                        subscriptions = subscriptions.Where(m => (m.Target as PersonTarget).UserId == dbContext.Auth.Id.Value);
                    }

                    // Paging runs before the projection, so the page is cut over subscriptions and
                    // only that page's target users are loaded.
                    return subscriptions
                        .Page(request)
                        .Select(m => new ReportSubscriptionsIndexRowViewModel 
                        { 
                            ReportSubscription = m, 
                            User = m.Target is PersonTarget ? ((PersonTarget)m.Target).User : null 
                        });
                })
                .Subscribe<ReportSubscription>()
                .Subscribe<User>()
                .Execute(cancellationToken).ConfigureAwait(false);
            });
        }

        [HttpPost]
        public ApiResponse Subscribe(SubscriptionRequest subscriptionRequest)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The incoming start date is read as the client's local time and stored in UTC.
                subscriptionRequest.StartDate = HttpContext.ToClientLocalTime(subscriptionRequest.StartDate).ToUniversalTime();

                var subscription = subscriptionRequest.ToReportSubscription();

                // The target is set here regardless of the request.
                subscription.Target = new PersonTarget { UserId = db.Auth.Id.Value };

                db.ReportSubscriptions.Add(subscription);
                db.SaveChanges();
            });
        }
    }
}
