/*
 * Two view models with the same shape, each pairing one live feed with its media server and
 * current feed status, and both marked with JSViewModel.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Video;

namespace QualaNor.Modules.Video.Controllers {
    [JSViewModel]
    public class LiveFeedIndexRowViewModel {
        public LiveFeed LiveFeed { get; set; }
        public MediaServer MediaServer { get; set; }

        public LiveFeedStatus Status { get; set; }
    }

    [JSViewModel]
    public class LiveFeedOverviewViewModel {
        public LiveFeed LiveFeed { get; set; }
        public MediaServer MediaServer { get; set; }

        public LiveFeedStatus Status { get; set; }
    }
}
