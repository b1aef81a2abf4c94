/*
 * Shared SMS options plus the account SID and auth token that TwilioSmsSender uses for Basic
 * authentication.
 */
namespace QualaNor.Core.Senders.Sms.Twilio
{
    public class TwilioSmsOptions : SmsOptions
    {
        public string AccountSid { get; set; }

        public string AuthToken { get; set; }
    }
}
