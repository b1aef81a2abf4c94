/*
 * Holds a scoped system alert: a message, a start date, an optional end date and an alert level
 * referenced by AlertLevelId. Validate throws only when that level id is empty, so every other
 * field may be left unset.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.SystemAlert), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.SystemAlerts), typeof(LocalizedText))]
    public class SystemAlert : ScopeManagedEntity, IValidatableEntity
    {
        public Guid AlertLevelId { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.SystemAlert_AlertLevel), typeof(LocalizedText))]
        public virtual SystemAlertLevel AlertLevel { get; set; }
        [Display(nameof(LocalizedText.SystemAlert_DateStarted), typeof(LocalizedText))]
        public DateTimeOffset DateStarted { get; set; }
        /// <summary>
        /// Null when the alert has no end date. No check here ensures that the end date falls after
        /// DateStarted.
        /// </summary>
        [Display(nameof(LocalizedText.SystemAlert_DateEnded), typeof(LocalizedText))]
        public DateTimeOffset? DateEnded { get; set; }
        /// <summary>
        /// Message may be null or empty, because Validate does not inspect it.
        /// </summary>
        [Display(nameof(LocalizedText.SystemAlert_Message), typeof(LocalizedText))]
        public string Message { get; set; }

        public void Validate()
        {
            if (AlertLevelId == Guid.Empty)
                throw new ValidationException(LocalizedText.SystemAlert_Exception_AlertLevelRequired);
        }
    }
}
