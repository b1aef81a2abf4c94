/*
 * Fails an issue that names no zone when the display settings have issuing for general use
 * switched off. Any issue with a zone passes, whatever that setting says.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using ClientResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

/// <summary>
/// The display key is the literal GeneralUseIssueCheck, so its resource entry is keyed by that text
/// and not by the class name.
/// </summary>
[Display("GeneralUseIssueCheck", typeof(LocalizedText))]
public class IssueForGeneralUseCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result;
        // Because && short-circuits, DisplaySettings is consulted only when Zone is null.
        if (issueCheckParameters.Zone == null && !issueCheckParameters.DisplaySettings.IsIssueForGeneralUseEnabled)
        {
            var message = CustomResourceManager.GetCustomResourceOrDefault(
                nameof(ClientResources.LocalizedText.IssueReturnRecordsController_Exception_IssueForGeneralUseDisabled),
                typeof(ClientResources.LocalizedText));
            result = new CheckFailResult(message);
        }
        else
        {
            result = new CheckPassResult();
        }

        return result;
    }
}
