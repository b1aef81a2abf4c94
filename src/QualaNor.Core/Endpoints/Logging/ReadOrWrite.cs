/*
 * Two directions for endpoint logging: Read (0) and Write (1).
 */
namespace QualaNor.Core.Endpoints.Logging;

public enum ReadOrWrite
{
    Read,
    Write
}
