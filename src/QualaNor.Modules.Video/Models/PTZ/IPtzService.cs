/*
 * Declares pan-tilt-zoom control for a feed: initialization, status updates, continuous moves,
 * sized micro adjustments and stopping.
 */
using QualaNor.Core.DbModels.Video;

namespace QualaNor.Modules.Video.Models.PTZ;

public interface IPtzService
{
    Task<bool> InitializeAsync();
    Task UpdateStatus(LiveFeedStatus status);
    Task MoveAsync(PtzDirections direction);
    Task MicroAdjustment(PtzDirections direction, int adjustmentSize);
    Task StopAsync();
}

public enum PtzDirections
{
    Up,
    Down,
    Left,
    Right,
    ZoomIn,
    ZoomOut,
}
