/*
 * Registers CustomFieldValue with the generic ApiController base, adding no endpoints and passing
 * the CoreDbContext straight through.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Mvc.Controllers;

public class CustomFieldValuesController : ApiController<CustomFieldValue>
{
	public CustomFieldValuesController(CoreDbContext dbContext) : base(dbContext)
	{
	}
}
