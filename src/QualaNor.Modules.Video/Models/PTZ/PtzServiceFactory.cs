/*
 * Chooses a PTZ controller for a live feed by its PtzProtocol; ONVIF is the only protocol handled.
 */
using System;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Video.Models.PTZ {
    public static class PtzServiceFactory {
        public static IPtzService Create(LiveFeed liveFeed) {
            switch (liveFeed.PtzProtocol) {
                case global::QualaNor.Core.DbModels.PtzProtocol.ONVIF:
                    return new OnvifPtzService(liveFeed);
                default:
                    // Any other value throws NotSupportedException naming the protocol.
                    throw new NotSupportedException($"Unsupported PtzProtocol: {liveFeed.PtzProtocol}");
            }
        }
    }
}
