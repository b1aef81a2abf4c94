/*
 * Owned revision marker: every instance gets a fresh ID, a GroupId shared by related revisions,
 * and a Version that starts at 0 unless one is given.
 */
using System;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Core.DbModels.OwnedTypes
{
	[Owned]	
	public class EntityRevision
	{
		public EntityRevision() : this(Guid.NewGuid())
		{
		}

		public EntityRevision(Guid groupId) : this(0, groupId)
		{
		}

		public EntityRevision(int version, Guid groupId)
		{
			ID = Guid.NewGuid();
			GroupId = groupId;
			Version = version;
		}

		public Guid ID { get; set; }
		public Guid GroupId { get; set; }
		public int Version { get; set; }

	}
}
