/*
 * Sends one SmsMessage asynchronously; the returned Task carries no result.
 */
using System.Threading.Tasks;
using QualaNor.Core.Senders.Sms;

namespace QualaNor.Core.Senders;

public interface ISmsSender
{
    Task SendSmsAsync(SmsMessage smsMessage);
}
