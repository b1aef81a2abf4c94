/*
 * Orders routine test definitions with ServiceDefinition instances first, because the type test is
 * sorted descending and true therefore precedes false. Within each group, entries are ordered by
 * ascending ID, which the base configuration appends after the type test.
 */
using MR.EntityFrameworkCore.KeysetPagination;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.SyncQueueing.Ordering.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Ordering.EntityOrderers {
    public sealed class RoutineTestDefinitionOrderer 
        : EntityOrderer<RoutineTestDefinition> {
        protected override KeysetPaginationBuilder<RoutineTestDefinition> ConfigureKeysetPagination(KeysetPaginationBuilder<RoutineTestDefinition> builder) {
            builder = builder.Descending(m => m is ServiceDefinition);

            return base.ConfigureKeysetPagination(builder);
        }
    }
}
