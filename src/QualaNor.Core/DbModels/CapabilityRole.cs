/*
 * Maps a role to a capability as one row in the CapabilityRole table, holding both foreign keys
 * and JSON-hidden navigations, and marks the row as syncable through ISyncableEntity.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;

using Newtonsoft.Json;

using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
	[Table("CapabilityRole")]
	[JSViewModel]
	public class CapabilityRole: DbEntity, ISyncableEntity
	{
		public Guid RoleId { get; set; }
		[JsonIgnore]
		public virtual Role Role { get; set; }

		public Guid CapabilityId { get; set; }
		[JsonIgnore]
		public virtual Capability Capability { get; set; }

	}
}
