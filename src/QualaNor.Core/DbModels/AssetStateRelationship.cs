/*
 * Joins one asset to one asset state by StateId and AssetId. The navigations are kept out of JSON,
 * and ToString shows state then asset only when both are loaded.
 */
using Newtonsoft.Json;

using System;

using Sylenix.CS.Attributes;

using QualaNor.Core.DbModels.Abstract;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	public class AssetStateRelationship : DbEntity
	{
		public Guid StateId { get; set; }
		[JsonIgnore]
		public virtual AssetState State { get; set; }

		public Guid AssetId { get; set; }
		[JsonIgnore]
		public virtual Asset Asset { get; set; }

		public override string ToString()
		{
			if (Asset != null && State != null)
			{
				return $"{State} {Asset}";
			}

			return base.ToString();
		}
	}
}
