/*
 * Sends one EmailMessage through the SendGrid API, reading the options fresh on every call. The
 * configured sender and the recipient must each parse as a MimeKit mailbox and then pass a regex
 * check. Otherwise a FormatException is thrown before any network call. A non-success response is
 * logged with its raw body, then rethrown as an Exception whose message joins SendGrid's error
 * messages.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MimeKit;
using SendGrid;
using SendGrid.Helpers.Mail;
using System;
using System.Linq;
using System.Threading.Tasks;

using Logging_LogHelper = Sylenix.Logging.LogHelper;

namespace QualaNor.Core.Senders.Email.SendGrid;

public class SendGridEmailSender : IEmailSender
{
    private readonly IOptionsMonitor<SendGridEmailOptions> optionsAccessor;

    private static ILogger log => Logging_LogHelper.GetLogger<SendGridEmailSender>();

    public SendGridEmailSender(IOptionsMonitor<SendGridEmailOptions> optionsAccessor)
    {
        this.optionsAccessor = optionsAccessor;
    }

    public async Task SendEmailAsync(EmailMessage emailMessage)
    {
        // CurrentValue picks up configuration changes for each send.
        var options = optionsAccessor.CurrentValue;

        // Get the from email address from the FromAddress option
        if (!MailboxAddress.TryParse(options.FromAddress, out var fromMailbox))
        {
            throw new FormatException($"{options.FromAddress} is not a valid email address.");
        }
        // TryParse also accepts forms such as a display name with an angle-bracketed address, so
        // the extracted Address is checked separately. The display name is kept for the SendGrid
        // address.
        if (!RegexUtilities.IsValidEmailAddress(fromMailbox.Address))
        {
            throw new FormatException($"{fromMailbox.Address} is not a valid email address.");
        }

        // Get and validate the recipient email address
        if (!MailboxAddress.TryParse(emailMessage.Recipient, out var recipientMailbox))
        {
            throw new FormatException($"{emailMessage.Recipient} is not a valid email address.");
        }
        if (!RegexUtilities.IsValidEmailAddress(recipientMailbox.Address))
        {
            throw new FormatException($"{recipientMailbox.Address} is not a valid email address.");
        }

        // A new client is built per call from the current ApiKey.
        var sendGridClient = new SendGridClient(options.ApiKey);

        var from = new EmailAddress(fromMailbox.Address, fromMailbox.Name);
        var recipient = new EmailAddress(recipientMailbox.Address, recipientMailbox.Name);
        // Both the plain-text and the HTML body are handed to SendGrid.
        var sendGridMessage = MailHelper.CreateSingleEmail(from, recipient, emailMessage.Subject, emailMessage.TextContent, emailMessage.HtmlContent);

        var response = await sendGridClient.SendEmailAsync(sendGridMessage).ConfigureAwait(false);

        if (response.IsSuccessStatusCode)
        {
            log.Debug(m => m("Success sending email to {0}.", recipientMailbox.Address));
        }
        else
        {
            var responseBody = await response.Body.ReadAsStringAsync().ConfigureAwait(false);
            // Braces in the body are doubled, escaping them as in .NET composite format strings,
            // so JSON braces are not read as placeholders.
            var message = $"Failed to send email to {recipientMailbox.Address} from {options.FromAddress}. Status code: {response.StatusCode}. Response: {responseBody.Replace("{", "{{").Replace("}", "}}")}";
            // The warning is logged before parsing, so the raw body is recorded even if the JSON
            // conversion below throws.
            log.Warn(message);

            var sendGridResponse = SendGridEmailResponse.Convert(responseBody);
            // Each SendGrid error message becomes one line of the thrown exception's message.
            var errorMessage = sendGridResponse.Errors.Select(m => m.Message).StringJoin(Environment.NewLine);

            throw new Exception(errorMessage);
        }
    }
}
