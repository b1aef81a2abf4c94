/*
 * An issue check that fails when the user in the parameters is flagged InhibitEntry. The failure
 * carries a localized message. A null user, or one without the flag, passes.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Resources.BraviTra;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Attributes;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;

namespace QualaNor.Modules.IssueReturn.Enterprise.Validation.IssueChecks;

[Display("UserInhibitEntryCheck", typeof(Resources.LocalizedText))]
[RequiresModule(typeof(IssueReturnEnterpriseModule))]
public class UserInhibitEntryCheck : IIssueCheck
{
	public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
	{
		if(issueCheckParameters.User != null && issueCheckParameters.User.InhibitEntry)
		{
			// Reads a custom resource under this key, otherwise the default text from
			// LocalizedText.
			var message = CustomResourceManager.GetCustomResourceOrDefault("IssueReturnRecordsController_Exception_UserInhibitEntry", typeof(LocalizedText));
			return new CheckFailResult(message);
		}

		return new CheckPassResult();
	}
}
