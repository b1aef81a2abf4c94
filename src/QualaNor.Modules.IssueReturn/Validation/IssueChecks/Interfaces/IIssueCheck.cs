using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;

/// <summary>
/// Implementations receive the context and may query through it, but the method's existing contract
/// expects them to be stateless and leave data unchanged.
/// </summary>
public interface IIssueCheck
{
    /// <summary>
    /// Checks whether an issue is allowed based on the passed <see cref = "IssueCheckParameters"/> and its values.
    /// This method is intended to be stateless and not modify data.
    /// </summary>
    /// <param name = "db">The database context.</param>
    /// <param name = "issueCheckParameters">The parameter to check the issue against.</param>
    /// <returns>The <see cref = "CheckResult"/> result of the check.</returns>
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters);
}
