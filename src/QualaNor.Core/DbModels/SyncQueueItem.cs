using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Resources;
using QualaNor.Core.Sync;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// A change queued during a sync session, on the client or host side, replayed in InsertOrder.
    /// </summary>
    [JSViewModel]
    [Display(nameof(LocalizedText.SyncQueueItem), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.SyncQueueItems), typeof(LocalizedText))]
    public class SyncQueueItem : DbEntity
    {
        /// <summary>
        /// TypeNameHandling.Objects writes each object's type name into the JSON, so the getter can
        /// rebuild the concrete ISyncEntry behind the interface.
        /// </summary>
        private static readonly JsonSerializerSettings JSON_SERIALIZER_SETTINGS = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Objects
        };

        /// <summary>
        /// The change types of queue items, as written in queries over the queue.
        /// </summary>
        public static class ChangeTypeEnum
        {
            public const SyncChangeType New = SyncChangeType.New;
            public const SyncChangeType Modify = SyncChangeType.Modify;
            public const SyncChangeType Delete = SyncChangeType.Delete;
        }

        /// <summary>
        /// The sides of queue items, as written in queries over the queue.
        /// </summary>
        public static class ClientOrHostEnum
        {
            public const ClientOrHost Client = ClientOrHost.Client;
            public const ClientOrHost Host = ClientOrHost.Host;
        }

        public string SyncProcessorFullName { get; set; }

        public Guid SyncOccurrenceId { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.SyncQueueItem_SyncOccurrence), typeof(LocalizedText))]
        public virtual SyncOccurrence SyncOccurrence { get; set; }

        public SyncChangeType ChangeType { get; set; }

        public ClientOrHost ClientOrHost { get; set; }

        public byte[] EntityKey { get; set; }

        public long InsertOrder { get; set; }

        /// <summary>
        /// Holds the serialised entry. It is left out of JSON output because SyncEntry already
        /// carries the same data as an object.
        /// </summary>
        [JsonIgnore]
        public string syncEntryJson { get; set; }

        [NotMapped]
        [Display(nameof(LocalizedText.SyncQueueItem_SyncEntry), typeof(LocalizedText))]
        public ISyncEntry SyncEntry
        {
            // Each read deserialises a new object, so edits to the returned entry are lost unless
            // it is assigned back.
            get => syncEntryJson == null ? null : JsonConvert.DeserializeObject<ISyncEntry>(syncEntryJson, JSON_SERIALIZER_SETTINGS);
            set => syncEntryJson = value == null ? null : JsonConvert.SerializeObject(value, JSON_SERIALIZER_SETTINGS);
        }

        public static void AddMapping(ModelBuilder modelBuilder)
        {
            var entity = modelBuilder.Entity<SyncQueueItem>();
            entity.ToTable("SyncQueue");
            // ClientOrHost is stored as the member name, so renaming a member stops existing rows
            // from reading back. ChangeType keeps the default numeric mapping.
            entity.Property(m => m.ClientOrHost).HasConversion<string>();
            // Maps the JSON text to the SyncEntry column, since the SyncEntry property itself is
            // not mapped.
            entity.Property(m => m.syncEntryJson).HasColumnName("SyncEntry");
        }
    }
}
