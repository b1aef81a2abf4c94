using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using Sylenix.CS.Attributes;
using Sylenix.Linq;
using Sylenix.Observable.Validation;

using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	[Display(nameof(BatchMoveRecord),typeof(LocalizedText))]
	[CollectionDisplay("BatchMoveRecords",typeof(LocalizedText))]
	public class BatchMoveRecord : DbEntity, IValidatableEntity
	{
		public BatchMoveRecord()
		{
			// Both collections start empty, so Validate can run on a new record without null
			// checks.
			MoveRecords = new List<InstrumentMoveRecord>();
			PromptValues = new List<MovePromptValue>();
		}
		
		[Display("BatchMoveRecord_IssuePeriod",typeof(LocalizedText))]
		public DateTimeOffset IssuePeriod { get; set; }

		public Guid ZoneId { get; set; }
		[JsonIgnore]
		[Display("BatchMoveRecord_Zone",typeof(LocalizedText))]
		public virtual Zone Zone { get; set; }

		[Display("BatchMoveRecord_BatchNo",typeof(LocalizedText))]
		public string BatchNo { get; set; }

		[Display("BatchMoveRecord_MoveType",typeof(LocalizedText))]
		public MoveType MoveType { get; set; }
		
		[JsonIgnore]
		[Display("BatchMoveRecord_MoveRecords",typeof(LocalizedText))]
		public virtual ICollection<InstrumentMoveRecord> MoveRecords { get; set; }

		[JsonIgnore]
		public virtual ICollection<MovePromptValue> PromptValues { get; set; }

		/// <summary>
		/// This is a grouping property which is useful when client needs to save multiple batch moves at a time. When GroupIds for multiple BatchMoveRecord entities are the same, then client can determine these BatchMoveRecord entities belong to the same batch move. This is required during bulk batch move for start trip. 
		/// </summary>
		public Guid GroupId { get; set; }

		public void Validate()
		{
			// Any is rejected, so a record must carry a specific move type.
			if (MoveType == MoveType.Any)
			{
				throw new ValidationException(string.Format(LocalizedText.BatchMoveRecord_Exception_InvalidMoveType,MoveType.Any));
			}

			if (ZoneId == Guid.Empty)
			{
				throw new ValidationException(LocalizedText.BatchMoveRecord_Exception_ZoneRequired);
			}

			if (string.IsNullOrWhiteSpace(BatchNo))
			{
				throw new ValidationException(LocalizedText.BatchMoveRecord_Exception_BatchNoRequired);
			}

			// Each asset may appear only once in a batch. The first duplicate group found is used
			// for the message, which reads Asset.FullName, so that navigation must be loaded.
			if (MoveRecords
				.GroupBy(m => m.AssetId)
				.Any(m => m.Count() != 1, out var m))
			{
				throw new InvalidOperationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_SensorAlreadyAddedToBatch, m.First().Asset.FullName));
			}

			// This empty check runs after the duplicate check and throws InvalidOperationException
			// rather than ValidationException.
			if (!MoveRecords.Any())
			{
				throw new InvalidOperationException(LocalizedText.CoreDbContext_Exception_BatchMoveRecordsNeedAtLeastOneRecord);
			}
		}
	}
}
