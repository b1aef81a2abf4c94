/*
 * Delivers a notification to an email target by handing the same recipient and content to each
 * registered email sender in turn. With no sender, Send logs a warning and returns false before
 * any address check, and an address failing either check throws FormatException. Senders are
 * awaited one after another, so an exception from one skips the rest and propagates after the
 * earlier senders have already sent.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Notifiers.Abstractions;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.Senders;
using QualaNor.Core.Senders.Email;
using System;
using Sylenix.Logging;
using Sylenix.Mvc.Antipattern;

namespace QualaNor.Core.DbModels.Notifiers
{
	public class EmailNotifier : Notifier
	{
		private readonly IEnumerable<IEmailSender> emailSenders;
		private static ILogger log => LogHelper.GetLogger<EmailNotifier>();

		public EmailNotifier() : this(CallContextServiceLocator.Locator.ServiceProvider.GetServices<IEmailSender>())
		{
			
		}

		internal EmailNotifier(IEnumerable<IEmailSender> emailSenders)
		{
			// Nulls are dropped and the sequence is copied once, so the Any check and the loop in
			// Send see the same fixed set.
			this.emailSenders = emailSenders.Where(sender => sender != null).ToArray();
		}

		override public async Task<bool> Send(NotificationTarget target, Notification notification)
		{
			var emailTarget = ValidateTarget<EmailTarget>(target);

			if (!emailSenders.Any())
			{
				log.Warn((m) => m("Email notification to {0} was not sent because no email output provider is configured.", emailTarget.EmailAddress));
				return false;
			}

			// TryParse accepts the display-name form "Name <address>"; the second check then tests
			// only the bare Address, while the message keeps the original string as Recipient.
			if (!MailboxAddress.TryParse(emailTarget.EmailAddress, out MailboxAddress recipientAddress))
			{
				throw new FormatException($"{emailTarget.EmailAddress} is not a valid email address.");
			}

			if (!RegexUtilities.IsValidEmailAddress(recipientAddress.Address))
			{
				throw new FormatException($"{recipientAddress.Address} is not a valid email address.");
			}

			foreach (var emailSender in emailSenders)
			{
				var emailMessage = new EmailMessage
				{
					Recipient = emailTarget.EmailAddress,
					Subject = notification.EmailSubject,
					TextContent = notification.EmailTextContent,
					HtmlContent = notification.EmailHtmlContent
				};
				await emailSender.SendEmailAsync(emailMessage).ConfigureAwait(false);
				log.Info((m) => m("Successfully sent an email to {0} using {1}", emailTarget.EmailAddress, emailSender.GetType().Name));
			}

			return true;
		}
	}
}
