/*
 * Rejects saves where an electronic issue/return record is linked to an issue or return sensor
 * result whose serial number differs from its asset's. Only entries being added or modified are
 * checked. Each result and the asset come from the loaded navigation property when present,
 * otherwise from a database query. A referenced row that cannot be found throws
 * InvalidOperationException, and a mismatch throws ValidationException with a localized message.
 */
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.IssueReturn.Validation.EntityValidators;

public class IssueReturnRecordValidator : EntityValidator<IssueReturnRecord>
{
    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        // Filtering on state before OfType keeps deleted and unchanged entries out, then drops
        // entries of any other entity type.
        IEnumerable<IssueReturnRecord> records = validationRequest
            .Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<IssueReturnRecord>();
        foreach (IssueReturnRecord issueReturnRecord in records.Where(m => m.IsElectronic))
        {
            if (issueReturnRecord.IssueResultId.HasValue)
            {
                // Without an asset there is nothing to compare, so a record with only a result id
                // passes.
                if (issueReturnRecord.AssetId.HasValue)
                {
                    var issueResult = issueReturnRecord.IssueResult ??
                        dbContext.SensorResults.FirstOrDefault(m => m.ID == issueReturnRecord.IssueResultId.Value) ??
                        throw new InvalidOperationException($"Issue result with ID '{issueReturnRecord.IssueResultId.Value}' could not be found.");

                    var asset = issueReturnRecord.Asset ??
                        dbContext.Assets.FirstOrDefault(m => m.ID == issueReturnRecord.AssetId.Value) ??
                        throw new InvalidOperationException($"Asset with ID '{issueReturnRecord.AssetId.Value}' could not be found.");

                    // Example: an issue result with serial X1 against an asset with serial X2
                    // fails, with both values in the message; equal serials pass.
                    if (issueResult.SerialNo != asset.SerialNo)
                    {
                        throw new ValidationException(string.Format(Resources.LocalizedText.IssueReturnRecordValidator_IssueResult_SerialNumberMismatch, issueResult.SerialNo, asset.SerialNo));
                    }
                }
            }

            // Runs independently of the issue branch, so a record with both results checks each
            // one against the asset.
            if (issueReturnRecord.ReturnResultId.HasValue)
            {
                if (issueReturnRecord.AssetId.HasValue)
                {
                    var returnResult = issueReturnRecord.ReturnResult ??
                        dbContext.SensorResults.FirstOrDefault(m => m.ID == issueReturnRecord.ReturnResultId.Value) ??
                        throw new InvalidOperationException($"Return result with ID '{issueReturnRecord.ReturnResultId.Value}' could not be found.");

                    var asset = issueReturnRecord.Asset ??
                        dbContext.Assets.FirstOrDefault(m => m.ID == issueReturnRecord.AssetId.Value) ??
                        throw new InvalidOperationException($"Asset with ID '{issueReturnRecord.AssetId.Value}' could not be found.");

                    if (returnResult.SerialNo != asset.SerialNo)
                    {
                        throw new ValidationException(string.Format(Resources.LocalizedText.IssueReturnRecordValidator_ReturnResult_SerialNumberMismatch, returnResult.SerialNo, asset.SerialNo));
                    }
                }
            }
        }
    }
}
