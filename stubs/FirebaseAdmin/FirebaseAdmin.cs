// Stand-in for FirebaseAdmin (Firebase Cloud Messaging): no push service is reachable here, so nothing is sent and every call reports failure.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;

namespace FirebaseAdmin
{
    public sealed class AppOptions
    {
        public string ProjectId { get; set; }
        public GoogleCredential Credential { get; set; }
    }

    public sealed class FirebaseApp
    {
        private FirebaseApp(AppOptions options, string name)
        {
            Options = options;
            Name = name;
        }

        public AppOptions Options { get; }
        public string Name { get; }

        public static FirebaseApp Create(AppOptions options, string name) => new(options, name);

        public void Delete()
        {
        }
    }
}

namespace FirebaseAdmin.Messaging
{
    public sealed class FirebaseMessaging
    {
        internal const string NOT_AVAILABLE = "Firebase Cloud Messaging is not available in this build.";

        private FirebaseMessaging()
        {
        }

        public static FirebaseMessaging GetMessaging(FirebaseApp app) => new();

        /// <summary>
        /// Every token comes back as a failure with the same reason and SuccessCount is 0, whereas
        /// the real FirebaseMessaging calls the service and reports results per token.
        /// </summary>
        public Task<TopicManagementResponse> SubscribeToTopicAsync(IReadOnlyList<string> registrationTokens, string topic)
            => Task.FromResult(new TopicManagementResponse(registrationTokens.Count));

        public Task<TopicManagementResponse> UnsubscribeFromTopicAsync(IReadOnlyList<string> registrationTokens, string topic)
            => Task.FromResult(new TopicManagementResponse(registrationTokens.Count));

        /// <summary>
        /// Always faults with InvalidOperationException, whereas the real SendAsync delivers the
        /// message and returns its message ID.
        /// </summary>
        public Task<string> SendAsync(Message message)
            => Task.FromException<string>(new InvalidOperationException(NOT_AVAILABLE));
    }

    public sealed class ErrorInfo
    {
        public int Index { get; init; }
        public string Reason { get; init; }
    }

    public sealed class TopicManagementResponse
    {
        internal TopicManagementResponse(int count)
        {
            var errors = new List<ErrorInfo>();
            for (var i = 0; i < count; i++)
                errors.Add(new ErrorInfo { Index = i, Reason = FirebaseMessaging.NOT_AVAILABLE });
            Errors = errors;
            FailureCount = count;
        }

        public int SuccessCount => 0;
        public int FailureCount { get; }
        public IReadOnlyList<ErrorInfo> Errors { get; }
    }

    public sealed class Message
    {
        public string Topic { get; set; }
        public Notification Notification { get; set; }
        public WebpushConfig Webpush { get; set; }
    }

    public sealed class Notification
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public sealed class WebpushConfig
    {
        public WebpushFcmOptions FcmOptions { get; set; }
    }

    public sealed class WebpushFcmOptions
    {
        public string Link { get; set; }
    }
}
