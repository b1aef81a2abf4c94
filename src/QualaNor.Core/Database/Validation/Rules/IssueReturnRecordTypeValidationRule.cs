/*
 * Makes the Type of an IssueReturnRecord fixed once it was stored as a manual issue return or a
 * manual rental return. Only modified entries are checked, and the first offending entry throws a
 * ValidationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaNor.Core.Database.Validation.Rules.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace QualaNor.Core.Database.Validation.Rules
{
    public class IssueReturnRecordTypeValidationRule : ValidationRule
    {
        public override void Validate(IEnumerable<EntityEntry> entries)
        {
            var modifiedIssueReturnRecordEntries = entries
                .Where(m => m.IsModified() && m.Entity is IssueReturnRecord);

            foreach (var entry in modifiedIssueReturnRecordEntries)
            {
                var originalType = (IssueReturnRecordType)entry.OriginalValues[nameof(IssueReturnRecord.Type)];

                // Records of other original types may change Type freely, even into a manual type;
                // only the value held before the change decides.
                if (originalType.Equals(IssueReturnRecordType.ManualIssueReturn) ||
                    originalType.Equals(IssueReturnRecordType.ManualRentalReturn))
                {
                    var currentType = (IssueReturnRecordType)entry.CurrentValues[nameof(IssueReturnRecord.Type)];

                    // Example: an original ManualRentalReturn kept as ManualRentalReturn passes,
                    // but changed to ManualIssueReturn it throws.
                    if (originalType != currentType)
                    {
                        throw new ValidationException(LocalizedText.IssueReturnRecordTypeValidationRule_Exception_ManualIssueReturnRecordTypeChanged);
                    }
                }
            }
        }
    }
}
