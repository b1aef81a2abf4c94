/*
 * Plain API controller for routine test field definitions; all of its behavior comes from
 * ApiController over CoreDbContext.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.RoutineTesting;

namespace QualaNor.Modules.RoutineTesting.Controllers;

public class RoutineTestFieldDefinitionsController : ApiController<RoutineTestFieldDefinition>
{
    public RoutineTestFieldDefinitionsController(CoreDbContext dbContext)
        : base(dbContext)
    {

    }
}
