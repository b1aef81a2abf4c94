using System;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Events are created based on the sensor results that are uploaded to the cloud based on an 'Issue' or 'Return'
    /// of a dosimeter.  It has two results, one at the issue stage, if it happened, and one at the return stage.
    /// These results are then compared to determine the dose that was accrued.
    /// </summary>
    [JSViewModel]
    [Display(nameof(LocalizedText.Event), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.Events), typeof(LocalizedText))]
    public class DosimetryEvent : Event
    {
        #region Properties

        /// <summary>
        /// The timestamp of when the issue or return event was created.
        /// </summary>
        [Display(nameof(LocalizedText.DosimetryEvent_DateIssued), typeof(LocalizedText))]
        public DateTimeOffset DateIssued { get; set; }

        /// <summary>
        /// Indicates whether the event is an 'Issue' or 'Return' record.
        /// </summary>
        [Display(nameof(LocalizedText.DosimetryEvent_Type), typeof(LocalizedText))]
        public IssueReturnRecordType Type { get; set; }

        /// <summary>
        /// The id of the SensorResult that was created when the dosimeter was issued to the
        /// worker at the start of their shift (and hopefully after they have read through the RWP).
        /// </summary>
        public Guid? IssueResultId { get; set; }

        /// <summary>
        /// The SensorResult that was created when the dosimeter was issued to the worker at the start of
        /// their shift.
        /// </summary>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DosimetryEvent_IssueResult), typeof(LocalizedText))]
        public virtual SensorResult IssueResult { get; set; }

        /// <summary>
        /// The id of the SensorResult that was created when the dosimeter was returned to the issue station at the end of
        /// the workers shift.
        /// </summary>
        public Guid? ReturnResultId { get; set; }

        /// <summary>
        /// The SensorResult that was created when the dosimeter was returned to the issue station at the end of
        /// the workers shift.
        /// </summary>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DosimetryEvent_ReturnResult), typeof(LocalizedText))]
        public virtual SensorResult ReturnResult { get; set; }

        /// <summary>
        /// The Id of the activity that the user is being issued and returned dosimetry for.
        /// </summary>
        public Guid? ActivityId { get; set; }

        /// <summary>
        /// The Navigation property of the entity that includes additional details pertaining to the dosimetry - most notably
        /// the time within the activity that the worker worked at, as well as the <see cref="Activity.Format"/> that they were
        /// issued dosimetry for.
        /// </summary>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DosimetryEvent_Activity), typeof(LocalizedText))]
        public virtual Activity Activity { get; set; }

        /// <summary>
        /// The Id of the <see cref="User"/> that the dosimetry was issued and returned for.
        /// </summary>
        public Guid? UserId { get; set; }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>The user.</value>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DosimetryEvent_User), typeof(LocalizedText))]
        public virtual User User { get; set; }

        /// <summary>
        /// The Id of the dosimetry <see cref="Zone"/> that the issue, and return of dosimetry happened in.
        /// </summary>
        public Guid? ZoneId { get; set; }

        /// <summary>
        /// Gets or sets the zone.
        /// </summary>
        /// <value>The zone.</value>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DosimetryEvent_Zone), typeof(LocalizedText))]
        public virtual Zone Zone { get; set; }

        /// <summary>
        /// Gets or sets the issue return record identifier.
        /// </summary>
        /// <value>The issue return record identifier.</value>
        public Guid? IssueReturnRecordId { get; set; }

        /// <summary>
        /// Gets or sets the issue return record.
        /// </summary>
        /// <value>The issue return record.</value>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DosimetryEvent_IssueReturnRecord), typeof(LocalizedText))]
        public virtual IssueReturnRecord IssueReturnRecord { get; set; }

        #endregion Properties
    }
}
