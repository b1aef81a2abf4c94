/*
 * Records a conflict between a host-side and a client-side copy of one entity: both entity ids,
 * the kind of change each side made, the entity's CLR type name and display name, and a status.
 * Validate rejects records that lack an id or a type name. ToString builds a one-line summary from
 * the short type name, both change types and the status.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Classes;
using QualaNor.Core.Resources;
using System;
using System.Linq;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.SyncConflict), typeof(LocalizedText))]
    public class SyncConflict : QualaNor.Observable.Models.DbEntity, IValidatableEntity
    {
        [Display(nameof(LocalizedText.SyncConflict_Status), typeof(LocalizedText))]
        public SyncConflictStatus Status { get; set; }
        public Guid HostEntityId { get; set; }
        public Guid ClientEntityId { get; set; }
        [Display(nameof(LocalizedText.SyncConflict_HostChangeType), typeof(LocalizedText))]
        public ChangeType HostChangeType { get; set; }
        [Display(nameof(LocalizedText.SyncConflict_ClientChangeType), typeof(LocalizedText))]
        public ChangeType ClientChangeType { get; set; }
        public string EntityClrTypeFullName { get; set; }
        [Display(nameof(LocalizedText.SyncConflict_EntityTypeName), typeof(LocalizedText))]
        public string EntityTypeName { get; set; }

        public override string ToString()
        {
            // A null EntityClrTypeFullName becomes an empty string, so Split returns one empty
            // element and the summary starts with an empty name. Otherwise only the text after the
            // last dot is kept; for example, "A.B.Order" gives "Order".
            var simpleEntityClrTypeName = (EntityClrTypeFullName ?? string.Empty)
                .Split('.')
                .LastOrDefault();

            // Enum values print by name, so the result has the shape "Order: X/Y (Z)", where X and
            // Y are the host and client change types and Z is the status.
            var result = $"{simpleEntityClrTypeName}: {HostChangeType}/{ClientChangeType} ({Status})";
            return result;
        }

        /// <summary>
        /// Checks run in this order and the first failure throws, so a record missing several
        /// fields reports only the first one. The type-name checks use IsNullOrWhiteSpace, so a
        /// name made only of whitespace also fails.
        /// </summary>
        public void Validate()
        {
            if (HostEntityId == Guid.Empty)
                throw new ValidationException(LocalizedText.SyncConflict_Exception_HostEntityIdRequired);

            if (ClientEntityId == Guid.Empty)
                throw new ValidationException(LocalizedText.SyncConflict_Exception_ClientEntityIdRequired);

            if (string.IsNullOrWhiteSpace(EntityClrTypeFullName))
                throw new ValidationException(LocalizedText.SyncConflict_Exception_EntityClrTypeFullNameRequired);

            if (string.IsNullOrWhiteSpace(EntityTypeName))
                throw new ValidationException(LocalizedText.SyncConflict_Exception_EntityTypeNameRequired);
        }
    }
}
