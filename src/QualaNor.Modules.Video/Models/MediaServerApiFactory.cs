using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Video.Models;

/// <summary>
/// Factory class responsible for creating instances of IMediaServerApi.
/// </summary>
public static class MediaServerApiFactory
{
    /// <summary>
    /// Creates an instance of IMediaServerApi based on the provided media server.
    /// </summary>
    /// <param name="mediaServer">The media server for which to create the API instance.</param>
    /// <returns>An instance of IMediaServerApi.</returns>
    public static IMediaServerApi Create(MediaServer mediaServer)
    {
        // Only MediaMTX servers are supported. Any other type throws NotSupportedException, so
        // callers must handle that case.
        return
            mediaServer.MediaServerType switch
            {
                MediaServerType.MediaMTX => new MediaMTXMediaServerApi(mediaServer),
                _ => throw new NotSupportedException($"Unsupported MediaServerType: {mediaServer.MediaServerType}")
            };
    }
}
