/*
 * Turns an event into the texts needed to notify someone about it: a subject, a plain text body,
 * optional HTML email content, an SMS body and a link to the event. Subclasses supply only
 * BuildSubject and BuildContent, and BuildNotification calls the other builders and packs their
 * results into an EventNotification for one target. Every link starts from GetSiteUrl, which reads
 * the email options at call time, so option changes apply to later messages.
 */
using Sylenix.Logging;
using Sylenix.Mvc.Email;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.Senders.Email;
using System;
using System.Text;

namespace QualaNor.Core.DbModels.Notifiers.MessageBuilders.Abstractions;

public abstract class EventMessageBuilder<TEvent> where
    TEvent : Event
{
    private readonly IOptionsMonitor<EmailOptions> emailOptions;
    private readonly RazorRenderer razorRenderer;
    
    protected abstract string BuildSubject(TEvent evt);
    protected abstract string BuildContent(TEvent evt);
    
    /// <summary>
    /// Fetched on each access rather than stored in a field.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<EventMessageBuilder<TEvent>>();

    protected EventMessageBuilder(IOptionsMonitor<EmailOptions> emailOptions, RazorRenderer razorRenderer)
    {
        this.emailOptions = emailOptions;
        this.razorRenderer = razorRenderer;
    }
    
    public string BuildEmailSubject(TEvent evt)
    {
        return BuildSubject(evt);
    }

    public string BuildEmailTextContent(Domain domain, TEvent evt)
    {
        var fullDomain = GetSiteUrl(domain);
        var textContent = new StringBuilder();
        // Append followed by an empty AppendLine ends the content line, so the site URL lands on
        // its own line.
        textContent.Append(BuildContent(evt));
        textContent.AppendLine();
        textContent.AppendLine(fullDomain);
        return textContent.ToString();
    }

    public EventNotification BuildNotification(Domain domain, TEvent evt, NotificationTarget target)
    {
        var url = BuildTargetUrl(domain, evt);
        var emailSubject = BuildEmailSubject(evt);
        var emailTextContent = BuildEmailTextContent(domain, evt);
        // HTML is rendered only for targets that can take email; other targets get null here.
        var emailHtmlContent = RequiresEmailContent(target)
            ? BuildEmailHtmlContent(domain, evt)
            : null;
        // BuildSmsBody also runs the missing-domain warning, so that warning fires once for each
        // notification built.
        var smsBody = BuildSmsBody(domain, evt);

        return new EventNotification
        {
            EventId = evt.ID,
            TargetId = target.ID,
            EmailHtmlContent = emailHtmlContent,
            EmailTextContent = emailTextContent,
            EmailSubject = emailSubject,
            SmsBody = smsBody,
            TargetUrl = url
        };
    }

    public string BuildTargetUrl(Domain domain, TEvent evt)
    {
        var fullDomain = GetSiteUrl(domain);
        // GetSiteUrl has trimmed trailing slashes, so the route joins with exactly one slash.
        var eventUrl = $"{fullDomain}/#//Event/Overview/{evt.ID}";
        return eventUrl;
    }
    
    public virtual string BuildEmailHtmlContent(Domain domain, TEvent evt)
    {
        var domainUrl = GetSiteUrl(domain);
        var subject = BuildSubject(evt);

        // The slash is added back here because GetSiteUrl always returns the site URL without one.
        var content = this.razorRenderer.RenderViewToString<TEvent>("EventTrigger/EmailTemplate", evt, domainUrl + "/", subject);
        return content;
    }

    public string BuildSmsBody(Domain domain, TEvent evt)
    {
        var fullDomain = GetSiteUrl(domain);
        var eventUrl = BuildTargetUrl(domain, evt);

        // A missing domain name only logs a warning; the message is still built with the fallback
        // site URL.
        if (string.IsNullOrEmpty(domain.DomainName))
        {
            log.Warn(m => m(
                "The '{0}' domain doesn't have a fully qualified domain name. " +
                "Hyperlinks which are included in SMS messages for this domain will be directed to {1} until " +
                "this is resolved.", domain, fullDomain), null);
        }

        var body = BuildContent(evt);

        // Include the URL
        var content = $"{body}{Environment.NewLine}{Environment.NewLine}{eventUrl}";
        return content;
    }

    private string GetSiteUrl(Domain domain)
    {
        var options = this.emailOptions.CurrentValue;

        string siteUrl;

        // A domain name wins; otherwise the configured DefaultSiteUrl is used, or a fixed fallback
        // when that is empty.
        if (string.IsNullOrEmpty(domain.DomainName) == false)
        {
            siteUrl = $"https://{domain.DomainName}";
        }
        else
        {
            siteUrl = string.IsNullOrEmpty(options.DefaultSiteUrl)
                ? "https://demo.portal.example"
                : options.DefaultSiteUrl.TrimEnd('/');
        }

        // Trimming again covers the domain-name branch, so every result has no trailing slash.
        return siteUrl.TrimEnd('/');
    }

    private static bool RequiresEmailContent(NotificationTarget target)
    {
        // Email targets always qualify; a person target qualifies only when its User is loaded and
        // its NotificationOption has the Email flag.
        return target is EmailTarget ||
               target is PersonTarget emailTrigger && emailTrigger.User is {NotificationOption: var option} &&
               option.HasFlag(UserNotificationOption.Email);
    }
}
