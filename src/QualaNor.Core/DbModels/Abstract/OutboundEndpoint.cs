/*
 * Abstract endpoint subtype that adds nothing beyond a protected constructor.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.Core.DbModels.Abstract
{
    [JSViewModel]
    public abstract class OutboundEndpoint : Endpoint
    {
        protected OutboundEndpoint()
        {
        }
    }
}
