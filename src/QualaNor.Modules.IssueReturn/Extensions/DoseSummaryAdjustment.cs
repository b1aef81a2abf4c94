/*
 * Holds one user's dated Hp10 and Hp07 dose change; UpdateDoseSummaries totals these into period
 * summaries.
 */
namespace QualaNor.Modules.IssueReturn.Extensions;

public class DoseSummaryAdjustment
{
    /// <summary>
    /// UpdateDoseSummaries groups by this and reads its value, so it must be set.
    /// </summary>
    public Guid? UserId { get; set; }
    public Guid? ActivityId { get; set; }
    public DateOnly Date { get; set; }
    public double Hp10Dose { get; set; }
    public double Hp07Dose { get; set; }
}
