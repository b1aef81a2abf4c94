/*
 * Bundles one UserMedical, its fitness-category relationships and its User into a single index
 * row.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.ClassifiedWorkers.Controllers;

[JSViewModel]
public class UserMedicalIndexRowViewModel
{
	public UserMedical UserMedical { get; set; }

	public ICollection<UserMedicalFitnessCategoryRelationship> FitnessCategories { get; set; }

	public User User { get; set; }
}
