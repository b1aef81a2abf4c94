/*
 * Subscribes and unsubscribes a single registration token to a Firebase Cloud Messaging topic, and
 * sends notification messages to a topic. All three go through WithMessaging. It checks Enabled,
 * builds a throwaway FirebaseApp from the current options, runs the operation and deletes the app
 * afterwards. As a result, credential changes take effect on the next call, and no app outlives a
 * call. Failures are logged and then thrown to the caller.
 */
using FirebaseAdmin;
using FirebaseAdmin.Messaging;
using Google.Apis.Auth.OAuth2;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Core.DbModels;
using QualaNor.Core.Senders.Web;
using System;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.Logging;

namespace QualaNor.Core.Senders.Web;

public class WebPushSender : IPushSender
{
    private readonly IOptionsMonitor<WebPushOptions> optionsAccessor;

    private static ILogger log => LogHelper.GetLogger<WebPushSender>();

    public WebPushSender(IOptionsMonitor<WebPushOptions> optionsAccessor)
    {
        this.optionsAccessor = optionsAccessor;
    }

    public async Task SubscribeAsync(string topic, string registrationToken)
    {
        var response = await WithMessaging(messaging => messaging.SubscribeToTopicAsync(new string[] { registrationToken }, topic)).ConfigureAwait(false);
        // Only one token is sent, so SuccessCount is 0 or 1, and 0 means that token was rejected.
        if (response.SuccessCount > 0)
        {
            log.Debug(m => m("Successfully subscribed to topic {0}.", topic));
        }
        else
        {
            log.Warn(m => m("Failed to subscribe to topic. {0}", response.Errors.FirstOrDefault()?.Reason));
            // FirstOrDefault with ?. keeps this from throwing when Errors is empty; the message
            // then ends with no reason.
            throw new InvalidOperationException("Failed to subscribe to topic. " + response.Errors.FirstOrDefault()?.Reason);
        }
    }

    public async Task UnsubscribeAsync(string topic, string registrationToken)
    {
        // Same flow as SubscribeAsync, with the same single-token rule for SuccessCount.
        var response = await WithMessaging(messaging =>  messaging.UnsubscribeFromTopicAsync(new string[] { registrationToken }, topic)).ConfigureAwait(false);
        if (response.SuccessCount > 0)
        {
            log.Debug(m => m("Successfully unsubscribed to topic {0}.", topic));
        }
        else
        {
            log.Warn(m => m("Failed to unsubscribe to topic. {0}", response.Errors.FirstOrDefault()?.Reason));
            throw new InvalidOperationException("Failed to unsubscribe to topic. " + response.Errors.FirstOrDefault()?.Reason);
        }
    }

    public async Task SendPushAsync(PushMessage pushMessage)
    {
        // The notification title and body come from Subject and TextContent. TargetUrl becomes the
        // web-push link, the page opened when the notification is clicked.
        var message = new Message()
        {
            Topic = pushMessage.Topic,
            Notification = new Notification
            {
                Title = pushMessage.Subject,
                Body = pushMessage.TextContent
            },
            Webpush = new WebpushConfig()
            {
                FcmOptions = new WebpushFcmOptions()
                {
                    Link = pushMessage.TargetUrl
                }
            }
        };

        try
        {
            log.Debug(m => m("Sending push to topic " + pushMessage.Topic));
            var response = await WithMessaging(messaging =>  messaging.SendAsync(message)).ConfigureAwait(false);
            log.Debug(m => m("Push sent successfully to topic " + pushMessage.Topic + " with result " + response));
        }
        catch (Exception e)
        {
            log.Error("Error occurred while trying to send a push" + e.Message);
            // A bare throw rethrows the original exception with its stack trace, after the error
            // is logged.
            throw;
        }
    }
    
    private async Task<T> WithMessaging<T>(Func<FirebaseMessaging, Task<T>> operation)
    {
        var currentOptions = optionsAccessor.CurrentValue;
        // When disabled, every public method throws here, before any app or credential is created.
        if (!currentOptions.Enabled)
        {
            throw new InvalidOperationException("Web push notifications are disabled.");
        }

        // The app is created under a new GUID name, so each call gets its own named app and never
        // reuses one left registered in the process. The credential is assembled as a
        // service-account JSON credential from the option fields.
        var app = FirebaseApp.Create(new AppOptions()
        {
            ProjectId = currentOptions.ProjectId,
            Credential = GoogleCredential.FromJsonParameters(new JsonCredentialParameters()
            {
                Type = "service_account",
                ProjectId = currentOptions.ProjectId,
                PrivateKeyId = currentOptions.PrivateKeyId,
                PrivateKey = currentOptions.PrivateKey,
                ClientEmail = currentOptions.ClientEmail,
                ClientId = currentOptions.ClientId
            })
        }, Guid.NewGuid().ToString());

        try
        {
            var result = await operation(FirebaseMessaging.GetMessaging(app)).ConfigureAwait(false);
            return result;
        }
        finally
        {
            // The app is deleted in finally, so it is removed even when the operation throws.
            app.Delete();
        }
    }
}
