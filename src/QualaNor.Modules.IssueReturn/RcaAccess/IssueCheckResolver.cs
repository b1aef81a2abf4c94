/*
 * Filters the injected issue checks down to those that are enabled. A check whose type has no
 * RequiresModuleAttribute is always enabled. Any other check is enabled only when a scoped module
 * in the database has the required module's name.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Attributes;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QualaNor.Modules.IssueReturn.RcaAccess
{
    public class IssueCheckResolver
    {
        private readonly CoreDbContext db;
        private readonly IEnumerable<IIssueCheck> issueChecks;

        public IssueCheckResolver(CoreDbContext coreDbContext, IEnumerable<IIssueCheck> issueChecks)
        {
            db = coreDbContext;
            this.issueChecks = issueChecks;
        }

        public IReadOnlyCollection<IIssueCheck> GetEnabledIssueChecks()
        {
            // ToArray runs the filter once, so the module queries happen here rather than on each
            // later enumeration.
            return issueChecks
                .Where(IsIssueCheckEnabled)
                .ToArray();
        }

        private bool IsIssueCheckEnabled(IIssueCheck issueCheck)
        {
            // Attributes inherited from base types count too; if several are present, only the
            // first is used.
            var attribute = issueCheck.GetType()
                .GetCustomAttributes(typeof(RequiresModuleAttribute), true)
                .Cast<RequiresModuleAttribute>()
                .FirstOrDefault();

            if (attribute == null) return true;

            var moduleInfo = attribute.GetModuleInfo();

            // Matches on module name only, with one database query per check that carries the
            // attribute.
            return db.ScopedModules.Any(m => m.Module.Name == moduleInfo.Name);
        }
    }
}
