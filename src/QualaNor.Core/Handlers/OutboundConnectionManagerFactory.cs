/*
 * Delegate that builds an OutboundConnectionManager for a given OutboundEndpoint.
 */
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.Handlers;

public delegate OutboundConnectionManager OutboundConnectionManagerFactory(OutboundEndpoint outboundEndpoint);
