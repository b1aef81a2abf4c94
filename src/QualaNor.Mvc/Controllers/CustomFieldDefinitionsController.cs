/*
 * Registers CustomFieldDefinition with the generic ApiController base, adding no endpoints and
 * passing the CoreDbContext straight through.
 */
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Mvc.Controllers;

public class CustomFieldDefinitionsController : ApiController<CustomFieldDefinition>
{
	public CustomFieldDefinitionsController(CoreDbContext dbContext) : base(dbContext)
	{
	}
}
