/*
 * Persisted state of the whole migration between a source and a target storage, with per-item
 * statuses for logs, sensors and outbound endpoints.
 */
using System;

namespace QualaNor.Core.TableStorageMigration.Status;

public class SystemMigrationStatus
{
	public string SourceTableStorageName { get; set; } = string.Empty;
	public string TargetTableStorageName { get; set; } = string.Empty;

	/// <summary>
	/// Set only once every item below is complete; when true the service does no work.
	/// </summary>
	public bool IsComplete { get; set; }
	public SensorMigrationStatus[] SensorMigrationStatuses { get; set; } = Array.Empty<SensorMigrationStatus>();
	public OutboundEndpointMigrationStatus[] OutboundEndpointMigrationStatuses { get; set; } = Array.Empty<OutboundEndpointMigrationStatus>();
	public LogsMigrationStatus LogsMigrationStatus { get; set; } = new LogsMigrationStatus();
}
