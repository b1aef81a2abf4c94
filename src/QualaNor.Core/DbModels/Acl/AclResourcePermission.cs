/*
 * Stores one access-control entry that grants an access level on a resource path and resource
 * type. The entry may be tied to a role and carries an Order value. Equality and hashing use only
 * the path, type and access level.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using QualaNor.Authentication;
using QualaNor.Authentication.Permissions;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.Acl;

[JSViewModel]
public class AclResourcePermission : DbEntity, IResourcePermission
{
	public string? ResourcePath { get; set; }
	public AclResourceType ResourceType { get; set; }
	public AccessLevel Permissions { get; set; }

	public Guid? RoleId { get; set; }
	public virtual Role? Role { get; set; }

	public int Order { get; set; }

	public override string ToString()
	{
		return $"{ResourcePath} ({ResourceType})";
	}

	/// <summary>
	/// RoleId, Role and Order are ignored here, so two entries that differ only in role or order
	/// compare equal and hash alike.
	/// </summary>
	public override bool Equals(object? obj)
	{
		var other = obj as AclResourcePermission;
		if (other == null)
			return false;

		return (
			this.ResourcePath == other.ResourcePath &&
			this.ResourceType == other.ResourceType &&
			this.Permissions == other.Permissions);
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(ResourcePath, ResourceType, Permissions);
	}
}
