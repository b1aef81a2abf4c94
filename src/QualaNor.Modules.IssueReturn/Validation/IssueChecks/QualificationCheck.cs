/*
 * Decides whether a user may be issued an asset by comparing the qualification types the issue
 * requires against the user's active qualifications. CheckCanIssue gathers required types from the
 * database by asset category, narrows them to the user's classification and worker type when the
 * DcsCompatibility module is present, then adds the activity's own requirements. Each required
 * type the user lacks becomes one localized line of a failure message. GetDcsSpecificLocalizedText
 * supplies the DCS wording from a static table keyed by the type's classification and worker type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Attributes;
using Sylenix.Linq;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Linq.Translations;
using QualaNor.Client.Shared.Helpers;
using Sylenix.CS;
using QualaNor.Core.Classes.Enums;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks
{
    [Display("QualificationCheck", typeof(Resources.LocalizedText))]
    public class QualificationCheck : IIssueCheck
    {
        /// <summary>
        /// Pairs each IsClassified value (true, false, null) with WorkerType Employee, Contractor,
        /// Visitor or null, twelve entries in all. A null in a key matches any user on that axis,
        /// as the filter below treats it. The texts are resolved once, at type initialization, and
        /// stay fixed for the life of the process.
        /// </summary>
        private static readonly Dictionary<(bool? isClassified, WorkerType? workerType), string> DCS_SPECIFIER_DICTIONARY = new Dictionary<(bool? isClassified, WorkerType? workerType), string>()
        {
            { (true, WorkerType.Employee), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingClassifiedEmployeeQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (true, WorkerType.Contractor), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingClassifiedContractorQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (true, WorkerType.Visitor), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingClassifiedVisitorQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (true, null), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingClassifiedUserQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (false, WorkerType.Employee), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingNonClassifiedEmployeeQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (false, WorkerType.Contractor), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingNonClassifiedContractorQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (false, WorkerType.Visitor), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingNonClassifiedVisitorQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (false, null), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingNonClassifiedUserQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (null, WorkerType.Employee), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingAllEmployeeQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (null, WorkerType.Contractor), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingAllContractorQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (null, WorkerType.Visitor), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingAllVisitorQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
            { (null, null), CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingAllUserQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)) },
        };

        public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
        {
            var user = issueCheckParameters.User;
            var activity = issueCheckParameters.Activity;

            CheckResult checkResult;

            // Only issue and bump records with a known user are checked; any other record type, or
            // a missing user, passes outright.
            if ((issueCheckParameters.Type == IssueReturnRecordType.Issue || issueCheckParameters.Type == IssueReturnRecordType.Bump) && user != null)
            {
                // Check if assetCategory of Asset is required to issue qualification(s)
                var assetCategoryId = issueCheckParameters.Asset?.AssetType?.CategoryId;

                // Keeps types flagged IsRequiredForAllIssue that either have no asset categories,
                // and so apply to every asset, or list the asset's category. For example, a type
                // linked to categories 3 and 5 applies when the asset's category is 5. When the
                // asset has no type or category, only category-less types remain. ToList
                // materializes the list so it can be filtered in memory and extended below.
                var requiredQualifications = db.QualificationTypes.Include(m => m.AssetTypeCategories).ThenInclude(m => m.AssetTypeCategory).Where(m => m.IsRequiredForAllIssue &&
                    (!m.AssetTypeCategories.Any() || assetCategoryId.HasValue && m.AssetTypeCategories.Select(m => m.AssetTypeCategoryId).Contains(assetCategoryId.Value))).ToList();

                // Filter DcsCompatibilityRequiredQualifications
                var dcsCompatibilityModuleEnabled = db.ScopedModules.Any(m => m.Module.Name == "DcsCompatibility");
                // The module counts as enabled when any scoped module row is named
                // DcsCompatibility.
                if (dcsCompatibilityModuleEnabled)
                {
                    requiredQualifications = requiredQualifications.Where(m =>
                    {
                        // A null IsClassified or WorkerType on the type matches any user; a set
                        // value must equal the user's, or the type is dropped.
                        if (m.IsClassified != null && m.IsClassified != user.IsClassified)
                            return false;

                        if (m.WorkerType != null && m.WorkerType != user.WorkerType)
                            return false;

                        return true;
                    }).ToList();
                }

                // Add Activity requirements
                if (activity != null)
                {
                    // Added after the DCS filter, so activity requirements apply whatever the
                    // user's classification or worker type, and may repeat a type already listed.
                    requiredQualifications.AddRange(activity.RequiredQualificationTypes);
                }

                // Check for missing qualifications
                var missingQualificationIds = requiredQualifications.Select(m => m.ID).Distinct();

                // Loads the user's qualifications explicitly, so both the active-ID list and the
                // expiry test below see them.
                db.Entry(user).Collection(m => m.Qualifications).Load();
                var userQualificationIds = user.Qualifications.Where(m => m.IsActive).Select(m => m.TypeId).Distinct();

                // Required IDs with no active qualification of that type: required {1, 2, 4} with
                // active {2} yields 1 and 4. Evaluation is deferred, so Any and Select each
                // recompute it.
                var missingQualificationDifference = missingQualificationIds.Except(userQualificationIds);

                if (missingQualificationDifference.Any())
                {
                    var description = missingQualificationDifference.Select(missingQualificationId =>
                    {
                        // When a type is both globally required and required by the activity,
                        // First returns the global entry because activity types were appended
                        // later. That entry is required for all issue, so it never gets the
                        // activity message.
                        var missingQualification = requiredQualifications.First(m => m.ID == missingQualificationId);
                        // Message precedence is as follows. An expired qualification of the type
                        // wins, whatever its active flag. Next, a type needed only by the activity
                        // names that activity. Then comes the DCS text when the module is enabled,
                        // and otherwise the generic missing-qualification text.
                        if (user.Qualifications.Any(m => m.TypeId == missingQualification.ID && m.IsExpired))
                        {
                            return string.Format(CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_ExpiredQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)), missingQualification.Name);
                        }

                        if (!missingQualification.IsRequiredForAllIssue && activity != null)
                        {
                            return string.Format(CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingActivityQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)), missingQualification.Name, activity.Name);
                        }

                        if (dcsCompatibilityModuleEnabled)
                        {
                            return string.Format(GetDcsSpecificLocalizedText(missingQualification), missingQualification.Name);
                        }

                        return string.Format(CustomResourceManager.GetCustomResourceOrDefault(nameof(Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnRecordsController_Exception_MissingUserQualification), typeof(Client.Shared.Resources.BraviTra.LocalizedText)), missingQualification.Name);
                    });

                    // Yields one failure result with one missing type per line.
                    var joinedDescription = description.StringJoin(Environment.NewLine);
                    checkResult = new CheckFailResult(joinedDescription);
                }
                else
                {
                    checkResult = new CheckPassResult();
                }
            }
            else
            {
                checkResult = new CheckPassResult();
            }

            return checkResult;
        }

        private string GetDcsSpecificLocalizedText(QualificationType qualification)
        {
            // Keys on the qualification type's own IsClassified and WorkerType, not the user's.
            if (DCS_SPECIFIER_DICTIONARY.TryGetValue((qualification.IsClassified, qualification.WorkerType), out var result))
            {
                return result;
            }

            // A WorkerType value outside the three in the table ends the whole check with this
            // exception rather than a failure result.
            throw new InvalidOperationException($"No DCS specific localized text found for IsClassified: {qualification.IsClassified}, WorkerType: {qualification.WorkerType}.");
        }
    }
}
