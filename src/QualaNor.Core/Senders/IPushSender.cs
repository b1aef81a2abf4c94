/*
 * Sends one PushMessage asynchronously, with no result value on the returned Task.
 */
using System.Threading.Tasks;
using QualaNor.Core.Senders.Web;

namespace QualaNor.Core.Senders;

public interface IPushSender
{
    Task SendPushAsync(PushMessage pushMessage);
}
