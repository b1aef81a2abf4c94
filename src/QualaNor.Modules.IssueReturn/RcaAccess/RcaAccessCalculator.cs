/*
 * Decides whether a user may enter the RCA. A user with an issue-return record that has no return
 * date is reported as already inside. Otherwise every enabled check from IssueCheckResolver runs
 * against parameters built for this user at the current UTC time. Any failure denies access and
 * returns the collected failure messages. Building the parameters reads the client time zone from
 * the current HTTP context.
 */
using Microsoft.AspNetCore.Http;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using System;
using System.Linq;

namespace QualaNor.Modules.IssueReturn.RcaAccess
{
    public class RcaAccessCalculator
    {
        private readonly CoreDbContext db;
        private readonly IssueCheckResolver issueCheckResolver;
        private readonly IHttpContextAccessor httpContextAccessor;

        public RcaAccessCalculator(CoreDbContext coreDbContext, IssueCheckResolver issueCheckResolver, IHttpContextAccessor httpContextAccessor)
        {
            db = coreDbContext;
            this.issueCheckResolver = issueCheckResolver;
            this.httpContextAccessor = httpContextAccessor;
        }

        public RcaAccessResult GetRcaAccessStateForUser(User user)
        {
            // An open record ends the method early, so no issue check runs for a user who is
            // already inside.
            if (db.IssueReturnRecords.Any(m => m.UserId == user.ID && !m.DateReturned.HasValue))
            {
                return new RcaAccessResult()
                {
                    Status = RcaAccessState.InsideRca,
                };
            }

            // Falls back to default display settings when none are stored.
            var displaySettings = DisplaySettings.GetDisplaySettings(db.Auth) ?? new DisplaySettings();
            // No asset or activity is known at this point, so the checks receive null for both.
            var issueCheckParameters = new IssueCheckParameters()
            {
                Asset = null,
                User = user,
                Activity = null,
                DateIssued = DateTimeOffset.UtcNow,
                ClientTimeZone = httpContextAccessor.HttpContext.GetClientTimeZone(),
                DisplaySettings = displaySettings,
            };

            var issueChecks = issueCheckResolver.GetEnabledIssueChecks();

            // Each check runs once; only the failing results are kept, each paired with its check.
            var checkResults = issueChecks
                .Select(check => (CheckResult: check.CheckCanIssue(db, issueCheckParameters), check))
                .Where(m => m.CheckResult.Result == PassOrFail.Fail)
                .ToArray();

            if (checkResults.Length == 0) 
            { 
                // FailureMessages is left null when access is permitted.
                return new RcaAccessResult() { Status = RcaAccessState.AccessPermitted };
            }

            // Messages follow the order of the enabled checks; for example, two failing checks
            // produce two messages.
            return new RcaAccessResult()
            {
                Status = RcaAccessState.AccessDenied,
                FailureMessages = checkResults.Select(c => c.CheckResult.FailureMessage).ToArray(),
            };
        }
    }
}
