/*
 * Progress of log deletion, using only the shared start and completion fields.
 */
using QualaNor.Core.TableStorageMigration.Status.Abstractions;

namespace QualaNor.Core.TableStorageMigration.Status;

public class LogsMigrationStatus : EntityMigrationStatus
{
}
