/*
 * Email delivery choice: None (0, the default), SMTP (1) or SendGrid (2).
 */
namespace QualaNor.Core.Senders.Email;
public enum EmailSender
{
    None,
    SMTP,
    SendGrid,
}
