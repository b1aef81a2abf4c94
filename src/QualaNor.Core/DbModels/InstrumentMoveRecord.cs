/*
 * Persists one instrument movement in the "MoveRecords" table, tying an asset to a batch move, an
 * optional sensor result and a set of prompt values. The previous zone is not stored: it is
 * derived from the asset's other move records through a compiled expression, which the getter
 * evaluates in memory against loaded navigation properties.
 */
using Sylenix.CS.Attributes;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace QualaNor.Core.DbModels
{
	[Table("MoveRecords")]
	[JSViewModel]
	public class InstrumentMoveRecord : DbEntity
	{
		public InstrumentMoveRecord()
		{
			// Starts new records with an empty collection so prompt values can be added before the
			// entity is saved.
			PromptValues = new List<MovePromptValue>();
		}

		[Display("InstrumentMoveRecord_SensorResultDateUpdated", typeof(LocalizedText))]
		public DateTimeOffset? SensorResultDateUpdated 
		{ 
			get; 
			set; 
		}


		public System.Guid AssetId 
		{ 
			get; 
			set; 
		}

		[JsonIgnore]
		[Display("InstrumentMoveRecord_Asset", typeof(LocalizedText))]
		public virtual Asset Asset 
		{ 
			get; 
			set; 
		}


		public System.Guid? SensorResultId 
		{ 
			get; 
			set; 
		}
		
		[JsonIgnore]
		[Display("InstrumentMoveRecord_SensorResult", typeof(LocalizedText))]
		public virtual SensorResult? SensorResult 
		{ 
			get; 
			set; 
		}


		public System.Guid BatchMoveRecordId 
		{ 
			get; 
			set; 
		}
		
		[JsonIgnore]
		[Display("InstrumentMoveRecord_BatchMoveRecord", typeof(LocalizedText))]
		public virtual BatchMoveRecord BatchMoveRecord 
		{ 
			get; 
			set; 
		}


		[JsonIgnore]
		[Display("InstrumentMoveRecord_PreviousZone", typeof(LocalizedText))]
		public Zone PreviousZone
		{
			get { return previousZone_Expression.Evaluate(this); }
		}
		/// <summary>
		/// Takes the batch records of the asset's other moves, skips this batch, and keeps those
		/// whose IssuePeriod and DateCreated are no later than this batch's. It orders them by
		/// period, then by date, and returns the first one's Zone. Example: this batch is period 5,
		/// and earlier batches are period 4 and period 5; the period-5 zone wins. The result is
		/// null without an asset or a match.
		/// </summary>
		private static readonly CompiledExpression<InstrumentMoveRecord, Zone> previousZone_Expression
		= DefaultTranslationOf<InstrumentMoveRecord>.Property(m => m.PreviousZone).Is((moveRecord) => moveRecord.Asset != null
			? moveRecord.Asset.InstrumentMoveRecords.Select(m => m.BatchMoveRecord).Where(m => m.ID != moveRecord.BatchMoveRecord.ID && m.IssuePeriod <= moveRecord.BatchMoveRecord.IssuePeriod && m.DateCreated <= moveRecord.BatchMoveRecord.DateCreated).OrderByDescending(m => m.IssuePeriod).ThenByDescending(m => m.DateCreated).Select(m => m.Zone).FirstOrDefault()
			: null);



		[JsonIgnore]
		[Display("InstrumentMoveRecord_PromptValues", typeof(LocalizedText))]
		public virtual ICollection<MovePromptValue> PromptValues 
		{ 
			get; set; 
		}
	}
}
