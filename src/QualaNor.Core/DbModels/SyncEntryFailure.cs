/*
 * Describes one sync entry that failed. It holds the direction, a failure state, entity info for
 * the client and host sides, the entity's CLR type name and display name, a retry counter and the
 * captured exception. Validate enforces the fields a failure record cannot do without.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Classes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.SyncEntryFailure), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.SyncEntryFailures), typeof(LocalizedText))]
    public class SyncEntryFailure : DbEntity, IValidatableEntity
    {
        [Display(nameof(LocalizedText.SyncEntryFailure_OperationDirection), typeof(LocalizedText))]
        public SyncOperationDirection OperationDirection { get; set; }
        [Display(nameof(LocalizedText.SyncEntryFailure_State), typeof(LocalizedText))]
        public SyncEntryFailureState State { get; set; }
        [Display(nameof(LocalizedText.SyncEntryFailure_ClientEntityInfo), typeof(LocalizedText))]
        public EntityInfo ClientEntityInfo { get; set; }
        [Display(nameof(LocalizedText.SyncEntryFailure_HostEntityInfo), typeof(LocalizedText))]
        public EntityInfo HostEntityInfo { get; set; }
        [Display(nameof(LocalizedText.SyncEntryFailure_EntityClrTypeFullName), typeof(LocalizedText))]
        public string EntityClrTypeFullName { get; set; }
        [Display(nameof(LocalizedText.SyncEntryFailure_EntityTypeName), typeof(LocalizedText))]
        public string EntityTypeName { get; set; }
        [Display(nameof(LocalizedText.SyncEntryFailure_RetryCount), typeof(LocalizedText))]
        public int RetryCount { get; set; }
        [Display(nameof(LocalizedText.SyncEntryFailure_ExceptionInfo), typeof(LocalizedText))]
        public ExceptionInfo ExceptionInfo { get; set; }

        /// <summary>
        /// The type-name check uses IsNullOrEmpty, so a name made only of whitespace passes.
        /// EntityTypeName and RetryCount are not checked at all. Checking stops at the first
        /// failure.
        /// </summary>
        public void Validate()
        {
            if (string.IsNullOrEmpty(EntityClrTypeFullName))
                throw new ValidationException(LocalizedText.SyncEntryFailure_Exception_EntityClrTypeFullNameRequired);

            if (ExceptionInfo == null)
                throw new ValidationException(LocalizedText.SyncEntryFailure_Exception_ExceptionInfoRequired);

            // Either side alone is enough: a record may carry only the host info or only the
            // client info. A record with neither is rejected.
            if (HostEntityInfo == null && ClientEntityInfo == null)
                throw new ValidationException(LocalizedText.SyncEntryFailure_Exception_HostOrClientEntityInfoRequired);
        }
    }
}
