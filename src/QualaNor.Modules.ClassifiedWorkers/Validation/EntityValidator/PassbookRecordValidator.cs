/*
 * Validates the PassbookRecord entries in a save request and throws a ValidationException with a
 * localized message at the first broken rule. Validate makes four passes over the same filtered
 * entries. The first applies field rules to every passbook entry. The second blocks changing a
 * sender or receiver once set. The third checks against the database that a new record's
 * ReceivedTime is not earlier than the user's latest stored one. The fourth stops added or
 * modified records from being received in the future. Because each rule throws, one bad entry
 * stops the whole request.
 */
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using System;
using System.Linq;

namespace QualaNor.Modules.ClassifiedWorkers.Validation.EntityValidator
{
    public class PassbookRecordValidator : EntityValidator<PassbookRecord>
    {
        /// <summary>
        /// SentOutById and ReceivedById may be filled in once but not changed afterwards; see the
        /// loop over modified entries.
        /// </summary>
        private readonly string[] IMMUTABLE_PROPERTY_NAMES = new[]
        {
            nameof(PassbookRecord.SentOutById),
            nameof(PassbookRecord.ReceivedById),
        };
        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            // Despite the name, this keeps every PassbookRecord entry whatever its state; the
            // later passes narrow it by state.
            var addedEntries = validationRequest
                .Entries
                .Where(m => m.Entity is PassbookRecord);

            foreach (var passbookRecord in addedEntries.Select(m => m.Entity).Cast<PassbookRecord>())
            {
                if (passbookRecord.UserId == Guid.Empty)
                {
                    throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_UserRequired);
                }

                if (string.IsNullOrEmpty(passbookRecord.BookNo))
                {
                    throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_BookNoRequired);
                }

                // A record that has been sent out needs a sender; the reverse pairing is enforced
                // further down, so SentOutTime and SentOutById are either both set or both empty.
                if (passbookRecord.SentOutTime.HasValue)
                {
                    if (!passbookRecord.SentOutById.HasValue)
                    {
                        throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_SentOutByRequired);
                    }
                }

                // ReceivedTime is compared with MinValue, the default for DateTimeOffset, so an
                // unset receive time is rejected.
                if (passbookRecord.ReceivedTime == DateTimeOffset.MinValue)
                {
                    throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_ReceivedTimeRequired);
                }

                if (passbookRecord.SentOutById.HasValue)
                {
                    if (!passbookRecord.SentOutTime.HasValue)
                    {
                        throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_SentOutTimeRequired);
                    }
                }

                if (!passbookRecord.ReceivedById.HasValue)
                {
                    throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_ReceivedByRequired);
                }

                if (passbookRecord.SentOutTime.HasValue)
                {
                    // Receipt must come no later than sending out: received 09:00 and sent out
                    // 08:00 throws, while equal times pass.
                    if (passbookRecord.ReceivedTime > passbookRecord.SentOutTime.Value)
                    {
                        throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_InvalidTimeOrder);
                    }
                }

                // This future check applies only to sent-out records; the last pass repeats it for
                // every added or modified record.
                if (passbookRecord.SentOutTime.HasValue && passbookRecord.ReceivedTime > DateTimeOffset.UtcNow)
                {
                    throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_InvalidReceivedTime);
                }

                if (passbookRecord.SentOutTime.HasValue)
                {
                    if (!passbookRecord.Hp10DoseOut.HasValue)
                    {
                        throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_DoseOutRequired);
                    }
                }

                // Zero doses are allowed; only negative values for either dose throw, with the
                // same message.
                if (passbookRecord.Hp10DoseIn.HasValue)
                {
                    if (passbookRecord.Hp10DoseIn.Value < 0)
                    {
                        throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_DoseCannotBeNegative);
                    }
                }

                if (passbookRecord.Hp10DoseOut.HasValue)
                {
                    if (passbookRecord.Hp10DoseOut.Value < 0)
                    {
                        throw new ValidationException(Resources.LocalizedText.PassbookRecord_Exception_DoseCannotBeNegative);
                    }
                }
            }

            var modifiedEntries = addedEntries.Where(m => m.IsModified());

            foreach (var entity in modifiedEntries)
            {
                foreach (var immutablePropertyName in IMMUTABLE_PROPERTY_NAMES)
                {
                    var propertyEntry = entity.Property(immutablePropertyName);

                    if (!propertyEntry.IsModified)
                    {
                        continue;
                    }

                    var originalValue = propertyEntry.OriginalValue;

                    // A null original means the person was not yet recorded, so the first
                    // assignment is allowed; replacing an existing value throws.
                    if (originalValue == null)
                    {
                        continue;
                    }

                    if (immutablePropertyName == nameof(PassbookRecord.SentOutById))
                    {
                        throw new ValidationException(Resources.LocalizedText.PassbookRecordValidator_Exception_SentOutByIsImmutable);
                    }

                    if (immutablePropertyName == nameof(PassbookRecord.ReceivedById))
                    {
                        throw new ValidationException(Resources.LocalizedText.PassbookRecordValidator_Exception_ReceivedByIsImmutable);
                    }
                }
            }
         
            // For each added record the query takes the same user's stored record with the latest
            // ReceivedTime; a new record received earlier than that throws, and an equal time
            // passes. Example: latest stored receipt at 10:00, new record at 09:00 throws.
            var newAddedPassbookRecords = addedEntries.Where(m => m.State == EntityState.Added);

            foreach(var newAddedPassbookRecord in newAddedPassbookRecords.Select(m => m.Entity).Cast<PassbookRecord>())
            {
                var lastSentOut = dbContext.PassbookRecords
                    .Where(m => m.UserId == newAddedPassbookRecord.UserId)
                    .OrderByDescending(m => m.ReceivedTime)
                    .FirstOrDefault();

                if (lastSentOut != null && newAddedPassbookRecord.ReceivedTime < lastSentOut.ReceivedTime)
                {
                    throw new ValidationException(Resources.LocalizedText.PassbookRecordValidator_Exception_InvalidReceivedTime);
                }
            }

            // Unlike the check above, this covers records not yet sent out and modified ones too,
            // comparing against the current UTC time.
            var addedEntriesForReceived = addedEntries.Where(m => m.State == EntityState.Added || m.State == EntityState.Modified);

            foreach (var passbookRecord in addedEntriesForReceived.Select(m => m.Entity).Cast<PassbookRecord>())
            {
                if (passbookRecord.ReceivedTime > DateTimeOffset.UtcNow)
                {
                    throw new ValidationException(Resources.LocalizedText.PassbookRecordValidator_Exception_ReceivedTimeCannotBeInFuture);
                }
            }
        }
    }
}
