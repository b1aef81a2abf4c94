/*
 * Shared email settings plus the API key the SendGrid client uses.
 */
namespace QualaNor.Core.Senders.Email.SendGrid;

public class SendGridEmailOptions : EmailOptions
{
    public string ApiKey { get; set; }
}
