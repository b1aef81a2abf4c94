/*
 * Progress for one migrated item: its start time and completion flag.
 */
using System;

namespace QualaNor.Core.TableStorageMigration.Status.Abstractions;

public abstract class EntityMigrationStatus
{
	public DateTime? MigrationStartDate { get; set; }
	public bool IsComplete { get; set; }
}
