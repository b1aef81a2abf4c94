/*
 * Progress of moving one outbound endpoint's queue data, keyed by the endpoint id.
 */
using QualaNor.Core.TableStorageMigration.Status.Abstractions;
using System;

namespace QualaNor.Core.TableStorageMigration.Status;

public class OutboundEndpointMigrationStatus : EntityMigrationStatus
{
	public Guid OutboundEndpointId { get; set; }
}
