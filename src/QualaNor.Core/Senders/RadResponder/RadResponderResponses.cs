/*
 * Result shapes for RadResponderSender: a failure body that carries only a message, and the parsed
 * response kept together with the raw request and response JSON.
 */
using QualaNor.Core.DbModels;

namespace QualaNor.Core.Senders.RadResponder
{
    public class RadResponderFailureResponse
    {
        public string Message { get; set; }
    }

    public class RadResponderDataSetResponse
    {
        public RadResponderResponse Response { get; set; }
        public string RequestJson { get; set; }
        public string ResponseJson { get; set; }
    }
}
