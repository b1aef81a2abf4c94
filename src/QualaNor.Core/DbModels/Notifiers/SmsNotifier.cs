/*
 * Delivers a notification's SMS body to an SmsTarget's phone number through an ISmsSender. The
 * sender comes from the service locator in the public constructor or is passed straight in through
 * the internal one. Send returns false when no sender is available and throws on a malformed
 * number. Otherwise it returns true once the send has completed.
 */
using System;
using System.Threading.Tasks;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.Notifiers.Abstractions;
using QualaNor.Core.Senders;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.Extensions;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Antipattern;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.Senders.Sms;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels.Notifiers
{
    public class SmsNotifier : Notifier
    {
        private static ILogger log => LogHelper.GetLogger<SmsNotifier>();
        private readonly ISmsSender smsSender;

        /// <summary>
        /// GetService yields null when no sender is registered, and Send turns that into a logged
        /// warning and a false result rather than an exception.
        /// </summary>
        public SmsNotifier() :
            this(CallContextServiceLocator.Locator.ServiceProvider.GetService<ISmsSender>())
        { }

        /// <summary>
        /// Lets a caller supply the sender directly instead of resolving it through the service
        /// locator.
        /// </summary>
        internal SmsNotifier(ISmsSender smsSender)
        {
            this.smsSender = smsSender;
        }

        public override async Task<bool> Send(NotificationTarget target, Notification notification)
        {
            var smsTarget = this.ValidateTarget<SmsTarget>(target);
            if (this.smsSender == null)
            {
                log.Warn(m => m(
                    "SMS notification to {0} was not sent because no SMS output provider is configured.",
                    smsTarget.SmsNumber));
                return false;
            }
            // The number is checked only after the sender check, so with no sender configured an
            // invalid number still returns false instead of throwing.
            if (!RegexUtilities.IsValidPhoneNumber(smsTarget.SmsNumber))
            {
                throw new FormatException($"{smsTarget.SmsNumber} is not a valid cell phone number.");
            }
            var message = new SmsMessage()
            {
                Message = notification.SmsBody,
                TelephoneNumber = smsTarget.SmsNumber
            };
            // Any exception from the sender propagates, so the success log and the true result are
            // reached only when the send completes without error.
            await smsSender.SendSmsAsync(message).ConfigureAwait(false);
            log.Info(m => m(
                        "Successfully sent an SMS to {0}.",
                        smsTarget.SmsNumber));
            return true;
        }
    }
}
