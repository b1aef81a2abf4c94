/*
 * Fixes the base ApiController's database context to CoreDbContext for each entity controller, and
 * applies [Authorize] to all subclasses.
 */
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using QualaNor.Core.Database;
using QualaNor.Observable.Models;

namespace QualaNor.Core.Controllers.Abstractions;

[Authorize]
public abstract class ApiController<TEntity> : ApiController<CoreDbContext, TEntity>
    where TEntity : DbEntity
{
    protected ApiController(CoreDbContext dbContext) : base(dbContext)
    {
    }
}
