/*
 * Sends one EmailMessage over SMTP with MailKit, opening, authenticating and closing a fresh
 * connection on every call. When FromAddress is empty, the SMTP username is used as the sender.
 * Sender and recipient are each parsed as a MimeKit mailbox and regex-checked, and a
 * FormatException is thrown before connecting if either fails.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.Extensions.Options;
using MimeKit;
using System;
using System.Threading.Tasks;
using MailKit.Security;

namespace QualaNor.Core.Senders.Email.Smtp;

public class SmtpEmailSender : IEmailSender
{
    private readonly IOptionsMonitor<SmtpEmailOptions> optionsAccessor;

    public SmtpEmailSender(IOptionsMonitor<SmtpEmailOptions> optionsAccessor)
    {
        this.optionsAccessor = optionsAccessor;
    }

    public async Task SendEmailAsync(EmailMessage emailMessage)
    {
        var options = optionsAccessor.CurrentValue;

        // Get the from email address from the FromAddress option
        var fromEmailText = string.IsNullOrEmpty(options.FromAddress) ? options.Username : options.FromAddress;
        // With FromAddress empty and Username set to a plain address, that username is parsed here
        // as the sender.
        if (!MailboxAddress.TryParse(fromEmailText, out var fromMailbox))
        {
            throw new FormatException($"{fromEmailText} is not a valid email address.");
        }
        if (!RegexUtilities.IsValidEmailAddress(fromMailbox.Address))
        {
            throw new FormatException($"{fromMailbox.Address} is not a valid email address.");
        }

        // Get the recipient address from the emailMessage
        if (!MailboxAddress.TryParse(emailMessage.Recipient, out var recipientMailbox))
        {
            throw new FormatException($"{emailMessage.Recipient} is not a valid email address.");
        }
        if (!RegexUtilities.IsValidEmailAddress(recipientMailbox.Address))
        {
            throw new FormatException($"{recipientMailbox.Address} is not a valid email address.");
        }

        // Create the mail client
        using (var client = new MailKit.Net.Smtp.SmtpClient())
        {
            // Auto lets MailKit choose SSL or STARTTLS from the port and the server's
            // capabilities.
            client.Connect(options.Host, options.Port, SecureSocketOptions.Auto);
            // Removing XOAUTH2 keeps authentication to mechanisms that take the username and
            // password below.
            client.AuthenticationMechanisms.Remove("XOAUTH2");
            client.Authenticate(options.Username, options.Password);

            // Setting both TextBody and HtmlBody makes BodyBuilder produce a multipart/alternative
            // body, so clients without HTML support show the text.
            var message = new MimeMessage
            {
                Subject = emailMessage.Subject,
                Body = new BodyBuilder
                {
                    TextBody = emailMessage.TextContent,
                    HtmlBody = emailMessage.HtmlContent
                }.ToMessageBody()
            };

            message.From.Add(fromMailbox);
            message.To.Add(recipientMailbox);

            await client.SendAsync(message).ConfigureAwait(false);
            // Disconnect(true) quits the session cleanly; if SendAsync throws, this is skipped,
            // but the using block still disposes the client.
            client.Disconnect(true);
        }
    }
}
