/*
 * Delegate that builds an OutboundQueueProcessor for a given OutboundEndpoint.
 */
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.Handlers;

public delegate OutboundQueueProcessor OutboundQueueProcessorFactory(OutboundEndpoint outboundEndpoint);
