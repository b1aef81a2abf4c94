/*
 * Expands a person target into SMS, email and push targets chosen by the user's NotificationOption
 * flags and passes each one to a single send delegate, by default
 * NotificationSender.Instance.Send. With neither the Sms nor the Email flag set, push is the only
 * channel and its result is returned directly. Otherwise the SMS and email sends run together, and
 * push follows as a supplement only when at least one of them reported true.
 */
using Sylenix;
using Sylenix.Logging;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.Notifiers.Abstractions;
using QualaNor.Core.Notifications;
using QualaNor.Core.Senders;
using QualaNor.Core.Senders.Email;
using QualaNor.Core.Senders.Web;
using System;

namespace QualaNor.Core.DbModels.Notifiers
{
	public class PersonNotifier : Notifier
	{
		private readonly Func<Notification, NotificationTarget, Task<bool>> sendNotification;
		private static ILogger log => LogHelper.GetLogger<PersonNotifier>();
	
		public PersonNotifier() : this(NotificationSender.Instance.Send)
		{
			
		}
		internal PersonNotifier(Func<Notification, NotificationTarget, Task<bool>> sendNotification)
		{
			this.sendNotification = sendNotification;
		}
		override public async Task<bool> Send(NotificationTarget target, Notification notification)
		{
			var personTarget = ValidateTarget<PersonTarget>(target);
			var person = personTarget.User;

			if (person == null)
				throw new NullReferenceException($"It's not possible to send a notification to a null person.");

			var tasks = new List<Task<bool>>();

			// This depends only on the flags, so it is true even when the matching phone number or
			// email address turns out to be missing.
			var needsPushNotification = person.NotificationOption.HasFlag(UserNotificationOption.Sms) || person.NotificationOption.HasFlag(UserNotificationOption.Email);

			if (person.NotificationOption.HasFlag(UserNotificationOption.Sms))
			{
				if (!string.IsNullOrEmpty(person.CellPhoneNumber))
				{
					var smsTarget = new SmsTarget
					{
						SmsNumber = person.CellPhoneNumber
					};
					// The task starts here and is awaited later together with the email task, so
					// both channels run concurrently.
					var task = sendNotification(notification, smsTarget);
					tasks.Add(task);
				}
				else
				{
					log.Warn((m) => m("{0} is set to received notifications via {1}, but they do not have a cell phone number defined.", person, person.NotificationOption.ToDisplayString()));
				}
			}
			
			if (person.NotificationOption.HasFlag(UserNotificationOption.Email))
			{
				if (!string.IsNullOrEmpty(person.EmailAddress))
				{
					var emailTarget = new EmailTarget
					{
						EmailAddress = $"{person.GetFullName()} <{person.EmailAddress}>"
					};
					var task = sendNotification(notification, emailTarget);
					tasks.Add(task);
				}
				else
				{
					log.Warn((m) => m("{0} is set to received notifications via {1}, but they do not have an email address defined.", person, person.NotificationOption.ToDisplayString()));
				}
			}

			var pushTarget = new PushTarget
			{
				Topic = person.ID.ToString(),
				RecipientName = person.GetFullName()
			};
			
			if (!needsPushNotification)
				return await sendNotification(notification, pushTarget).ConfigureAwait(false);

			// Awaiting WhenAll rethrows a faulted SMS or email send, so those failures propagate,
			// unlike the push failure caught below.
			var results = await Task.WhenAll(tasks).ConfigureAwait(false);

			// Example: with the Sms and Email flags set but neither a phone number nor an address
			// present, the task list is empty, WhenAll yields no results, and false is returned
			// without any push.
			if (!results.Any(m => m))
				return false;			

			try
			{
				await sendNotification(notification, pushTarget).ConfigureAwait(false);
			}
			catch(Exception ex)
			{
				log.Warn((m) => m("The notification was delivered using the selected method, but the supplemental push notification failed: {0}", ex.Message));
			}
			return true;
		}
	}
}
