/*
 * Records one sync run: host and client timestamps, the client and host URL involved, request and
 * response counts for new, modified and deleted items, the resulting state and duration, and the
 * run's failures and queue items. The constructor starts Failures as an empty list so failures can
 * be added at once; Queue is left null. DisplayErrorMessage swaps one stored invariant-culture
 * message for its localized text.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.SyncOccurrence), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.SyncOccurrences), typeof(LocalizedText))]
    public class SyncOccurrence : DbEntity
    {
        public SyncOccurrence()
        {
            Failures = new List<SyncFailure>();
        }

        [Display(nameof(LocalizedText.SyncOccurrence_HostTimestamp), typeof(LocalizedText))]
        public DateTimeOffset HostTimestamp { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_ClientTimestamp), typeof(LocalizedText))]
        public DateTimeOffset ClientTimestamp { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.SyncOccurrence_SyncClient), typeof(LocalizedText))]
        public virtual SyncClient SyncClient { get; set; }
        /// <summary>
        /// Nullable, so an occurrence can exist without a linked SyncClient.
        /// </summary>
        public Guid? SyncClientId { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_SyncHostUrl), typeof(LocalizedText))]
        public string SyncHostUrl { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_ErrorMessage), typeof(LocalizedText))]
        public string ErrorMessage { get; set; }
        /// <summary>
        /// The cancel-on-startup resource is fetched in the invariant culture and compared
        /// ordinally with ErrorMessage. On an exact match, the LocalizedText property's localized
        /// text is returned instead. Any other message, including null, is returned unchanged. For
        /// the match to succeed, the stored message must have been written from that same invariant
        /// resource string.
        /// </summary>
        public string DisplayErrorMessage
        {
            get
            {
                var syncCancelledOnStartupMessage = LocalizedText.ResourceManager.GetString(nameof(LocalizedText.SyncManager_SyncOccurrenceCancelledOnStartUp), CultureInfo.InvariantCulture);
                if (string.Equals(ErrorMessage, syncCancelledOnStartupMessage, StringComparison.Ordinal))
                    return LocalizedText.SyncManager_SyncOccurrenceCancelledOnStartUp;

                return ErrorMessage;
            }
        }
        /// <summary>
        /// These six counters split by request versus response and by modify, new and delete.
        /// Nothing in this class keeps them non-negative or consistent with each other.
        /// </summary>
        [Display(nameof(LocalizedText.SyncOccurrence_RequestModifyCount), typeof(LocalizedText))]
        public int RequestModifyCount { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_RequestNewCount), typeof(LocalizedText))]
        public int RequestNewCount { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_RequestDeleteCount), typeof(LocalizedText))]
        public int RequestDeleteCount { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_ResponseModifyCount), typeof(LocalizedText))]
        public int ResponseModifyCount { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_ResponseNewCount), typeof(LocalizedText))]
        public int ResponseNewCount { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_ResponseDeleteCount), typeof(LocalizedText))]
        public int ResponseDeleteCount { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.SyncOccurrence_Failures), typeof(LocalizedText))]
        public virtual ICollection<SyncFailure> Failures { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.SyncOccurrence_Queue), typeof(LocalizedText))]
        public virtual ICollection<SyncQueueItem> Queue { get; set; }
        [Display(nameof(LocalizedText.SyncOccurrence_SyncState), typeof(LocalizedText))]
        public SyncState SyncState { get; set; }
        /// <summary>
        /// Null means no duration has been recorded for the run.
        /// </summary>
        [Display(nameof(LocalizedText.SyncOccurrence_Duration), typeof(LocalizedText))]
        public TimeSpan? Duration { get; set; }
    }
}
