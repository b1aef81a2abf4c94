/*
 * Pairs a user's id with a medical exam date.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.Modules.ClassifiedWorkers.Controllers;

[JSViewModel]
public class UserMedicalDatesRequest
{
	public Guid UserId { get; set; }

	public DateOnly ExamDate { get; set; }
}
