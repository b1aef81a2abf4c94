/*
 * Stores a failure recorded during a sync occurrence, linked to that occurrence through
 * SyncOccurrenceId. The sync entry pair is kept as JSON text in syncEntryPairJson, which
 * AddMapping maps to the "SyncEntryPair" column. The unmapped SyncEntryPair property serializes on
 * set and deserializes on get. EntityClrType wraps the stored EntityClrTypeFullName string in the
 * same way.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Core.Sync;
using QualaNor.Observable.Models;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.SyncFailure), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.SyncFailures), typeof(LocalizedText))]
    public class SyncFailure : DbEntity
    {
        /// <summary>
        /// TypeNameHandling.Objects writes each object's type name into the JSON. The getter needs
        /// that name to rebuild the concrete class behind the ISyncEntryPair interface, because an
        /// interface alone cannot be instantiated during deserialization.
        /// </summary>
        private static readonly JsonSerializerSettings JSON_SERIALIZER_SETTINGS = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Objects
        };

        /// <summary>
        /// This raw JSON is the only persisted form of SyncEntryPair. It is kept out of JSON output
        /// and gets its column name from AddMapping.
        /// </summary>
        [JsonIgnore]
        public string syncEntryPairJson { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.SyncFailure_SyncOccurrence), typeof(LocalizedText))]
        public virtual SyncOccurrence SyncOccurrence { get; set; }
        public Guid SyncOccurrenceId { get; set; }
        [JsonIgnore]
        [NotMapped]
        [Display(nameof(LocalizedText.SyncFailure_EntityClrType), typeof(LocalizedText))]
        public Type EntityClrType
        {
            get
            {
                if (!string.IsNullOrEmpty(EntityClrTypeFullName))
                    return Type.GetType(EntityClrTypeFullName);

                return null;
            }
            set
            {
                EntityClrTypeFullName = value?.FullName;
            }
        }
        [Display(nameof(LocalizedText.SyncFailure_IsHostFailure), typeof(LocalizedText))]
        public bool IsHostFailure { get; set; }
        [Display(nameof(LocalizedText.SyncFailure_Reason), typeof(LocalizedText))]
        public string Reason { get; set; }
        [Display(nameof(LocalizedText.SyncFailure_EntityClrTypeFullName), typeof(LocalizedText))]
        public string EntityClrTypeFullName { get; set; }
        [NotMapped]
        [Display(nameof(LocalizedText.SyncFailure_SyncEntryPair), typeof(LocalizedText))]
        public ISyncEntryPair SyncEntryPair
        {
            // Each read deserializes the JSON again, so the caller gets a fresh object. Changing
            // that object leaves syncEntryPairJson untouched until the object is assigned back.
            get
            {
                ISyncEntryPair value = null;
                if (syncEntryPairJson != null)
                    value = JsonConvert.DeserializeObject<ISyncEntryPair>(syncEntryPairJson, JSON_SERIALIZER_SETTINGS);
                return value;
            }
            set
            {
                // Assigning null sets the stored JSON to null, and the getter then returns null as
                // well.
                string json = null;
                if (value != null)
                    json = JsonConvert.SerializeObject(value, JSON_SERIALIZER_SETTINGS);
                syncEntryPairJson = json;
            }
        }

        /// <summary>
        /// Gives the private-looking JSON property the column name "SyncEntryPair", so the column
        /// matches the public wrapper's name while the wrapper itself stays unmapped.
        /// </summary>
        public static EntityTypeBuilder<SyncFailure> AddMapping(ModelBuilder modelBuilder)
        {
            var res = modelBuilder.Entity<SyncFailure>();

            res.Property(m => m.syncEntryPairJson).HasColumnName("SyncEntryPair");

            return res;
        }
    }
}
