/*
 * Serves notification targets through the generic API controller base, passing on only the
 * database context.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Mvc.Controllers
{
    public class NotificationTargetsController : ApiController<NotificationTarget>
    {
        public NotificationTargetsController(CoreDbContext dbContext) : base(dbContext)
        {
        }
    }
}
