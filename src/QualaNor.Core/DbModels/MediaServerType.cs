namespace QualaNor.Core.DbModels;

/// <summary>
/// MediaMTX is the only member, so it has the value zero and is the default.
/// </summary>
public enum MediaServerType
{
    // Define types of media servers supported by the system
    MediaMTX,
}
