/*
 * Lists notifications for the UI, resets them for resending, and registers or removes the current
 * user's web push tokens. The filtered listing pages the notifications before projecting each into
 * a row carrying its target and whichever related event, user or sample point applies. The push
 * subscription calls hand the signed-in user's Id and the browser token to WebPushSender. The
 * controller also serves a Firebase Cloud Messaging service worker script built from the
 * configured client settings.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using QualaNor.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.Extensions;
using QualaNor.Core.Senders.Web;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// One row of the notification index. Event is set only for event notifications, User only when
    /// the target is a person target, and SamplePoint only for RadResponderNotification; otherwise
    /// each is null.
    /// </summary>
    [JSViewModel]
    public class NotificationIndexRowViewModel
    {
        public Notification Notification { get; set; }
        public NotificationTarget Target { get; set; }
        public User User { get; set; }
        public Event Event { get; set; }
        public SamplePoint SamplePoint { get; set; }
    }

    public class NotificationsController : ApiController<Notification>
    {
        private readonly WebPushSender webPushSender;
        /// <summary>
        /// Read through CurrentValue on each request, so a changed client configuration reaches the
        /// next script served.
        /// </summary>
        private readonly IOptionsMonitor<WebPushOptions> webPushOptions;
        private readonly IAuthContext authContext;

        public NotificationsController(
            CoreDbContext dbContext,
            WebPushSender webPushSender,
            IOptionsMonitor<WebPushOptions> webPushOptions,
            IAuthContext authContext)
            : base(dbContext)
        {
            this.webPushSender = webPushSender;
            this.webPushOptions = webPushOptions;
            this.authContext = authContext;
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<NotificationIndexRowViewModel>>> GetFilteredNotifications(
            PagingRequest<Notification, NotificationIndexFilter> request,
            CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create<PagingResponse<NotificationIndexRowViewModel>>(async () =>
            {
                // Paging is applied to notifications before the projection, so the page size
                // counts notifications and each notification yields exactly one row.
                var query = this.BuildDbQuery(dbContext => dbContext.Notifications
                    .Page(request)
                    .Select(m => new NotificationIndexRowViewModel
                    {
                        Notification = m,
                        Target = m.Target,
                        Event = m is EventNotification ? ((EventNotification) m).Event : null,
                        User = m.Target is PersonTarget ? ((PersonTarget) m.Target).User : null,
                        SamplePoint = m is RadResponderNotification ? ((RadResponderNotification) m).SamplePoint : null,
                    }));

                // The Notification, Event and User types are subscribed on the query before it
                // runs with the request's cancellation token.
                return await query
                    .Subscribe<Notification>()
                    .Subscribe<Event>()
                    .Subscribe<User>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false);
            });
        }

        [HttpPost]
        public ApiResponse Resend(Guid id)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // First throws when no notification has this ID.
                var notification = db.Notifications.First(m => m.ID == id);
                // Status, attempt count, attempt date and error are all reset so the notification
                // looks as if it had never been attempted.
                notification.Status = NotificationState.Pending;
                notification.AttemptCount = 0;
                notification.DateSendAttempted = default;
                notification.ErrorMessage = null;
                db.SaveChanges();
            });
        }

        [HttpPost]
        public Task<ApiResponse> Subscribe(string token)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                // The token is bound to the signed-in user's Id from the auth context, not to a
                // client-supplied ID.
                var userId = authContext.Id.ToString();
                await webPushSender.SubscribeAsync(userId, token).ConfigureAwait(false);
            });
        }

        [HttpPost]
        public Task<ApiResponse> Unsubscribe(string token)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                var userId = authContext.Id.ToString();
                await webPushSender.UnsubscribeAsync(userId, token).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Served at the site root and open to anonymous requests, so the browser can fetch the
        /// worker script without an authenticated session.
        /// </summary>
        [Route("/firebase-messaging-sw.js")]
        [HttpGet]
        [AllowAnonymous]
        public IActionResult GetWebPushWorkerScript()
        {
            // Serialized as JSON and spliced into the script; if the options or ClientConfig are
            // null, JsonConvert yields the text null, giving initializeApp(null).
            var clientConfig = JsonConvert.SerializeObject(webPushOptions.CurrentValue?.ClientConfig);
            // The worker shows a system notification with the payload's title and body for
            // messages that arrive while the app has no open windows.
            var script = @"
                // This is a javascript worker file, and is registered to allow it to run in the background
                // see: https://firebase.google.com/docs/cloud-messaging/js/receive#handle_messages_when_your_web_app_is_in_the_background
                // Give the service worker access to Firebase Messaging.
                // Note that you can only use Firebase Messaging here. Other Firebase libraries
                // are not available in the service worker.
                importScripts('https://www.gstatic.com/firebasejs/10.8.1/firebase-app-compat.js');
                importScripts('https://www.gstatic.com/firebasejs/10.8.1/firebase-messaging-compat.js');

                // Initialize the Firebase app in the service worker by passing in
                // your app's Firebase config object.
                // https://firebase.google.com/docs/web/setup#config-object
                firebase.initializeApp(" + clientConfig + @");

                // Retrieve an instance of Firebase Messaging so that it can handle background
                // messages.
                const messaging = firebase.messaging();

                var messageReceived = function(payload) {
                    const notificationTitle = payload.notification.title;
                    const notificationOptions = {
                        body: payload.notification.body,
                    };
                    self.registration.showNotification(notificationTitle, notificationOptions);
                };

                // Handle background messages. Called when:
                // - a message is received while the app has no open windows
                messaging.onBackgroundMessage(messageReceived);";

            // Returned with a JavaScript content type so the browser accepts it as a worker
            // script.
            return new ContentResult
            {
                Content = script,
                ContentType = "text/javascript"
            };
        }
    }
}
