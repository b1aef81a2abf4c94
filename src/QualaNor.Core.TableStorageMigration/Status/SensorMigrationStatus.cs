/*
 * Progress of one sensor's migration; the type id picks which sensor type's handlers are moved.
 */
using QualaNor.Core.TableStorageMigration.Status.Abstractions;
using System;

namespace QualaNor.Core.TableStorageMigration.Status;

public class SensorMigrationStatus : EntityMigrationStatus
{
	public Guid SensorId { get; set; }
	public Guid SensorTypeId { get; set; }
}
