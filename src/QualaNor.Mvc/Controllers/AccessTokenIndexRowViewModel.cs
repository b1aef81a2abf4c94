/*
 * Carries an access token together with its customer and facility as one index row.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Controllers;

[JSViewModel]
public class AccessTokenIndexRowViewModel
{
	public AccessToken AccessToken { get; set; }

	public Customer Customer { get; set; }

	public Facility Facility { get; set; }
}
