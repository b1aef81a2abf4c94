/*
 * Records one change to an entity: its id, the change type, the time, the user if any, the
 * entity's CLR type by full name, and the list of property changes. The changes are kept as a JSON
 * string in changesJson, which AddMapping maps to a column named Changes. Changes and
 * ChangesLocalized deserialize that string each time they are read. ChangesLocalized replaces each
 * property name with the display name found on the entity's CLR type.
 */
using Newtonsoft.Json;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;

using Sylenix.CS.EventArguments;
using Sylenix.Reflection;
using Sylenix.CS.Attributes;

using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	public class ChangeHistoryEntry : DbEntity
	{
		/// <summary>
		/// Type names are not written, and null or default values are left out of the stored JSON,
		/// which keeps the Changes column compact.
		/// </summary>
		private static readonly JsonSerializerSettings CHANGEHISTORY_SERIALIZER_SETTINGS = new JsonSerializerSettings {
			TypeNameHandling = TypeNameHandling.None,
			Formatting= Formatting.None,
			DefaultValueHandling = DefaultValueHandling.Ignore,
			NullValueHandling = NullValueHandling.Ignore,
		};

		public Guid EntityId { get; set; }
		
		[Display("ChangeHistoryEntry_ChangeType",typeof(LocalizedText))]
		public ChangeType ChangeType { get; set; }

		[Display("ChangeHistoryEntry_Timestamp",typeof(LocalizedText))]
		public DateTimeOffset Timestamp { get; set; }

		[JsonIgnore]
		[NotMapped]
		public Type EntityClrType
		{
			get
			{
				// Type.GetType resolves a name without an assembly only in the calling assembly or
				// the core library, so the result can be null. The localizer then falls back to
				// raw property names.
				if (!String.IsNullOrEmpty(EntityClrTypeFullName))
				{
					return Type.GetType(this.EntityClrTypeFullName);
				}
				return null;
			}
			// Setting null clears the stored name.
			set => EntityClrTypeFullName = value?.FullName;
		}

		public string EntityClrTypeFullName { get; set; }


		/// <summary>
		/// JSON string backing field for the value of Changes. Will be used as the column value.
		/// </summary>
		[JsonIgnore]
		public string changesJson { get; set; }


		[NotMapped]
		[Display("ChangeHistoryEntry_Changes", typeof(LocalizedText))]
		public IEnumerable<PropertyChangingEventArgs> Changes {
			get {
				if (changesJson == null) {
					return null;
				}
				// Each read parses the JSON again, so editing an item of the returned sequence
				// does not change the stored value. Assign Changes again to persist an edit.
				return JsonConvert.DeserializeObject<IEnumerable<PropertyChangingEventArgs>>(changesJson, CHANGEHISTORY_SERIALIZER_SETTINGS);
			}
			set {
				if (value == null) {
					changesJson = null;
				} else {
					changesJson = JsonConvert.SerializeObject(value, CHANGEHISTORY_SERIALIZER_SETTINGS);
				}
			}
		}

		[NotMapped]
		[Display("ChangeHistoryEntry_Changes", typeof(LocalizedText))]
		public IEnumerable<PropertyChangingEventArgs> ChangesLocalized => changesJson == null? null: JsonConvert.DeserializeObject<IEnumerable<PropertyChangingEventArgs>>(changesJson, CHANGEHISTORY_SERIALIZER_SETTINGS)
			.Select(m => new PropertyChangingEventArgs(LocalizePropertyName(m.PropertyName)) {OldValue = m.OldValue,NewValue = m.NewValue});

		public Guid? UserId { get; set; }
		[JsonIgnore]
		public virtual User User { get; set; }

		/// <summary>
		/// Used to localize property names from the DbEntity model
		/// </summary>
		private string LocalizePropertyName(string propertyName) => EntityClrType?.GetProperty(propertyName)?
			.GetDisplayName() ?? propertyName;


		public static EntityTypeBuilder<ChangeHistoryEntry> AddMapping(ModelBuilder modelBuilder)
		{
			var builder = modelBuilder.Entity<ChangeHistoryEntry>();
			builder.Property(m => m.changesJson).HasColumnName("Changes");
			return builder;
		}
	}
}
