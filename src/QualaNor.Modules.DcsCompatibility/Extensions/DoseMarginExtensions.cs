/*
 * Reduces a set of dose margins to one margin that holds the smallest HP10 dose and the smallest
 * HP07 dose found. Each dose keeps its own limit percent, and values are clamped to zero or above.
 * The two doses may come from different source margins.
 */
using Sylenix.Mvc.Extensions;
using QualaNor.Modules.IssueReturn.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.DcsCompatibility.Extensions
{
    public static class DoseMarginExtensions
    {
        /// <summary>
        /// The gets the current HP10 dose based on the dose margins passed, and returns a dose margin if any found.
        /// Same for HP07
        /// </summary>
        /// <param name="doseMargins"></param>
        /// <returns></returns>
        public static DoseMargin CalculateDoseInHand(this IEnumerable<DoseMargin> doseMargins)
        {
            // Null entries are dropped so the property reads in the queries below do not throw.
            IEnumerable<DoseMargin> validMargins = doseMargins.Where(dm => dm is not null);

            // The lowest non-null HP10 dose wins; e.g. doses 5, 2 and null pick the margin with 2.
            // OrderBy is stable, so on a tie the earliest margin in the sequence is taken.
            DoseMargin? currentHp10Margin = validMargins
                .Where(dm => dm.Hp10Dose is not null)
                .OrderBy(m => m.Hp10Dose)
                .FirstOrDefault();

            DoseMargin? currentHp07Margin = validMargins
                .Where(dm => dm.Hp07Dose is not null)
                .OrderBy(m => m.Hp07Dose)
                .FirstOrDefault();

            // Fields for a dose type with no matching margin are not assigned here.
            DoseMargin currentMargin = new DoseMargin();

            if (currentHp10Margin is not null)
            {
                // Negative values are raised to 0, e.g. -3 becomes 0. The dose is non-null after
                // the filter above, so the null fallback only affects the limit percent.
                currentMargin.Hp10Dose = Math.Max(currentHp10Margin.Hp10Dose ?? 0, 0);
                currentMargin.Hp10DoseLimitPercent = Math.Max(currentHp10Margin.Hp10DoseLimitPercent ?? 0, 0);
            }

            if (currentHp07Margin is not null)
            {
                currentMargin.Hp07Dose = Math.Max(currentHp07Margin.Hp07Dose ?? 0, 0);
                currentMargin.Hp07DoseLimitPercent = Math.Max(currentHp07Margin.Hp07DoseLimitPercent ?? 0, 0);
            }

            return currentMargin;
        }
    }
}
