/*
 * Sends a notification as a push message through one IPushSender, which the public constructor
 * resolves from the call-context service locator and which may be null when none is registered. A
 * null sender makes Send log a warning and return false. Otherwise the message takes its topic and
 * recipient from the target and its subject, text and link from the notification, and an exception
 * from the sender propagates without the success log.
 */
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Notifiers.Abstractions;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.Senders;
using QualaNor.Core.Senders.Web;
using System;
using Sylenix.Mvc.Antipattern;

namespace QualaNor.Core.DbModels.Notifiers
{
	public class PushNotifier : Notifier
	{
		private readonly IPushSender pushSender;
		private static ILogger log => LogHelper.GetLogger<PushNotifier>();

		public PushNotifier() : this(CallContextServiceLocator.Locator.ServiceProvider.GetService<IPushSender>())
		{
			
		}
		internal PushNotifier(IPushSender pushSender)
		{
			this.pushSender = pushSender;
		}

		public override async Task<bool> Send(NotificationTarget target, Notification notification)
		{
			var pushTarget = ValidateTarget<PushTarget>(target);

			if (pushSender == null)
			{
				log.Warn((m) => m("Push notification to {0} was not sent because no push output provider is configured.", pushTarget.RecipientName));
				return false;
			}

			var pushMessage = new PushMessage
			{
				Topic = pushTarget.Topic,
				RecipientName = pushTarget.RecipientName,
				// EmailSubject and EmailTextContent are intentionally used here.
				Subject = notification.EmailSubject,
				TextContent = notification.EmailTextContent,
				TargetUrl = notification.TargetUrl,
			};

			await pushSender.SendPushAsync(pushMessage).ConfigureAwait(false);
			log.Info((m) => m("Successfully sent a push notification to {0}.", pushTarget.RecipientName));
			return true;
		}
	}
}
