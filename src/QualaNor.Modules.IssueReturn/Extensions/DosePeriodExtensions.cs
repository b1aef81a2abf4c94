/*
 * Computes how much dose is left before each period's limit, for the month, the quarter and the
 * year. The margins come back in that order.
 */
using QualaNor.Core.DbModels;
using QualaNor.Modules.IssueReturn.Models;

namespace QualaNor.Modules.IssueReturn.Extensions;

public static class DosePeriodExtensions
{
	public static IReadOnlyCollection<DoseMargin> CreateDoseInHandMargins(this IDosePeriods dosePeriods)
	{
		var monthDoseMargin = CreateDoseMargin(dosePeriods.MonthDoseLimit, dosePeriods.MonthlyAccruedDose);
		var quarterDoseMargin = CreateDoseMargin(dosePeriods.QuarterDoseLimit, dosePeriods.QuarterAccruedDose);
		var yearDoseMargin = CreateDoseMargin(dosePeriods.YearDoseLimit, dosePeriods.AnnualAccruedDose);

		var result = new List<DoseMargin> { monthDoseMargin, quarterDoseMargin, yearDoseMargin };

		return result;
	}

	private static DoseMargin CreateDoseMargin(DoseLimit? doseLimit, DosePeriodSummary dosePeriodSummary)
	{
		var result = new DoseMargin();

		// With no limit, the margin keeps its default values.
		if (doseLimit != null)
		{
			if (doseLimit.Hp10DoseLimit.HasValue)
			{
				result.Hp10Dose = doseLimit.Hp10DoseLimit - dosePeriodSummary.Hp10Dose;
				// This is the fraction of the limit left, not a percentage. For example, a limit
				// of 20 with 5 accrued gives 15 and 0.75, and an accrued dose above the limit
				// gives negative values.
				result.Hp10DoseLimitPercent = (doseLimit.Hp10DoseLimit - dosePeriodSummary.Hp10Dose) / doseLimit.Hp10DoseLimit;
			}

			// The Hp07 margin is checked on its own, so one dose type can have a margin while the
			// other stays at its default.
			if (doseLimit.Hp07DoseLimit.HasValue)
			{
				result.Hp07Dose = doseLimit.Hp07DoseLimit - dosePeriodSummary.Hp07Dose;
				result.Hp07DoseLimitPercent = (doseLimit.Hp07DoseLimit - dosePeriodSummary.Hp07Dose) / doseLimit.Hp07DoseLimit;
			}
		}

		return result;
	}
}
