/*
 * Shared email settings: sender choice, sender address and default site URL.
 */
namespace QualaNor.Core.Senders.Email;

public class EmailOptions
{
    public EmailSender EmailSender { get; set; }

    public string FromAddress { get; set; }

    public string DefaultSiteUrl { get; set; }
}
