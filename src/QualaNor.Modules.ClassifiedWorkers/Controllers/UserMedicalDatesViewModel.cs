/*
 * Holds a deemed date and an expiry date, both date-only values.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.ClassifiedWorkers.Controllers;

[JSViewModel]
public class UserMedicalDatesViewModel
{
	public DateOnly DeemedDate { get; set; }

	public DateOnly ExpiryDate { get; set; }
}
