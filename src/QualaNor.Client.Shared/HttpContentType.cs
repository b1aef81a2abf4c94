/*
 * Content formats for HTTP bodies; BSON and JSON carry display names.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.Client.Shared
{
    public enum HttpContentType
    {
        [Display("BSON")]
        Bson,
        [Display("JSON")]
        Json,
        Protobuf
    }
}
