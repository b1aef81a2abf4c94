/*
 * Sends one EmailMessage asynchronously; the returned Task carries no result.
 */
using System.Threading.Tasks;
using QualaNor.Core.Senders.Email;

namespace QualaNor.Core.Senders;

public interface IEmailSender
{
    Task SendEmailAsync(EmailMessage emailMessage);
}
