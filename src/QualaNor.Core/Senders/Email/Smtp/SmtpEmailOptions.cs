/*
 * SMTP server endpoint and login credentials added to the shared email settings.
 */
namespace QualaNor.Core.Senders.Email.Smtp;

public class SmtpEmailOptions : EmailOptions
{
    public string Host { get; set; }
    public int Port { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
}
