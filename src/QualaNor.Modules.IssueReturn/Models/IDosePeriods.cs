using QualaNor.Core.DbModels;

namespace QualaNor.Modules.IssueReturn.Models;

/// <summary>
/// The dose limits of a person and the dose accrued against them, one pair per period.
/// </summary>
public interface IDosePeriods
{
	DoseLimit? MonthDoseLimit { get; }
	DoseLimit? QuarterDoseLimit { get; }
	DoseLimit? YearDoseLimit { get; }

	DosePeriodSummary MonthlyAccruedDose { get; }
	DosePeriodSummary QuarterAccruedDose { get; }
	DosePeriodSummary AnnualAccruedDose { get; }
}
