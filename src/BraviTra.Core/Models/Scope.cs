/*
 * Holds optional domain, customer and facility IDs that together describe a scope.
 */
namespace BraviTra.Core.Models;

public class Scope
{
	public Guid? DomainId { get; set; }
	public Guid? CustomerId { get; set; }
	public Guid? FacilityId { get; set; }
}
