/*
 * Exposes the address table through the generic base API controller with no added actions.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;

namespace QualaNor.Mvc.Controllers;

public class AddressesController : ApiController<Address>
{
    public AddressesController(CoreDbContext dbContext) : base(dbContext)
    {
    }
}
