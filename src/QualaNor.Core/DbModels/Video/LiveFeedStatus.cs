/*
 * Holds the current state of a live feed: its path and PTZ status, pan/tilt and zoom support, and
 * whether it is enabled. It links back to its LiveFeed, which is left out of JSON output.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.Video;

[JSViewModel]
public class LiveFeedStatus : DbEntity
{
    public PathStatus PathStatus { get; set; }
    public PtzStatus PtzStatus { get; set; }
    public bool SupportsPanTilt { get; set; }
    public bool SupportsZoom { get; set; }
    
    [Display("LiveFeedStatus_IsEnabled", typeof(LocalizedText))]
    public bool IsEnabled { get; set; }
    
    [JsonIgnore]
    public virtual LiveFeed LiveFeed { get; set; }
}
