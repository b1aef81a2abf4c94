/*
 * SMS delivery choice: None (0, the default) or Twilio (1).
 */
namespace QualaNor.Core.Senders.Sms;
public enum SmsSender
{
    None,
    Twilio
}
