/*
 * Serves RadResponderResult records through the shared ApiController base and only passes the
 * database context on.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Controllers
{
    public class RadResponderResultsController : ApiController<RadResponderResult>
    {
        public RadResponderResultsController(CoreDbContext dbContext) : base(dbContext) { }
    }
}
