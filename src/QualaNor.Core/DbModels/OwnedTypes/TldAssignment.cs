/*
 * Owned record of a TLD assignment holding an optional asset reference, a status and a dose. Asset
 * is a virtual navigation keyed by AssetId and left out of JSON, so serialized copies carry only
 * the ID. Dose is tagged with the Dose unit type.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Core.DbModels.OwnedTypes
{
	[Owned]
	[JSViewModel]
	public class TldAssignment
	{
		public TldAssignment()
		{
			ID = Guid.NewGuid();
		}

		public Guid ID { get; set; }
		public Guid? AssetId { get; set; }
		[JsonIgnore]
		[Display("TldAssignment_Asset", typeof(LocalizedText))]
		public virtual Asset Asset { get; set; }
		[Display("TldAssignment_Status", typeof(LocalizedText))]
		public TldStatus? Status { get; set; }
		[Display("TldAssignment_Dose", typeof(LocalizedText))][UnitType(typeof(Dose))]
		public double? Dose { get; set; }
	}
}
