/*
 * Registers the email, push, SMS and RadResponder senders behind interface factories that read the
 * current options at each resolution and return null when a channel is off or not configured.
 * Concrete senders are registered transient so the factories can resolve them through the
 * container. A hosted NotificationMonitor is added last as a background service.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using QualaNor.Core.Notifications;
using QualaNor.Core.Senders;
using QualaNor.Core.Senders.Email;
using QualaNor.Core.Senders.Email.SendGrid;
using QualaNor.Core.Senders.Email.Smtp;
using QualaNor.Core.Senders.RadResponder;
using QualaNor.Core.Senders.Sms;
using QualaNor.Core.Senders.Sms.Twilio;
using QualaNor.Core.Senders.Web;

namespace QualaNor.Mvc;

public static class SenderConfig
{
    internal static IServiceCollection AddSender(this IServiceCollection services)
    {
        services.AddTransient<SmtpEmailSender>();
        services.AddTransient<SendGridEmailSender>();
        services.AddTransient<IEmailSender>(provider =>
        {
            var emailOptions = provider.GetRequiredService<IOptionsMonitor<EmailOptions>>();

            // CurrentValue is read on every resolution, so a changed EmailSender setting switches
            // later consumers between SMTP and SendGrid, and any other value gives them null.
            return emailOptions.CurrentValue.EmailSender switch
            {
                EmailSender.SMTP => provider.GetRequiredService<SmtpEmailSender>(),
                EmailSender.SendGrid => provider.GetRequiredService<SendGridEmailSender>(),
                _ => null,
            };
        });

        services.AddTransient<WebPushSender>();
        services.AddTransient<IPushSender>(provider =>
        {
            var webPushOptions = provider.GetRequiredService<IOptionsMonitor<WebPushOptions>>();

            // When web push is disabled, consumers get null instead of a sender.
            if (!webPushOptions.CurrentValue.Enabled)
            {
                return null;
            }

            return provider.GetRequiredService<WebPushSender>();
        });

        services.AddTransient<TwilioSmsSender>();
        services.AddTransient<ISmsSender>(provider =>
        {
            var smsOptions = provider.GetRequiredService<IOptionsMonitor<SmsOptions>>();

            // Only Twilio maps to a sender, and every other SmsSender value yields null.
            return smsOptions.CurrentValue.SmsSender switch
            {
                SmsSender.Twilio => provider.GetRequiredService<TwilioSmsSender>(),
                _ => null,
            };
        });

        services.AddTransient<IRadResponderSender>(provider =>
        {
            var radResponderOptions = provider.GetRequiredService<IOptionsMonitor<RadResponderOptions>>().CurrentValue;

            // Both ClientId and ClientSecret must be non-empty, or no sender is provided.
            if (string.IsNullOrEmpty(radResponderOptions.ClientId) || string.IsNullOrEmpty(radResponderOptions.ClientSecret))
            {
                return null;
            }

            // Built with new rather than resolved, so the container injects nothing into it.
            return new RadResponderSender();
        });

        services.AddHostedService<NotificationMonitor>();

        return services;
    }
}
