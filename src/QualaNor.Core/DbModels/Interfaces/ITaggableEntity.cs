/*
 * Entities expose a settable collection of DbEntityTag items through Tags.
 */
using System.Collections.Generic;

namespace QualaNor.Core.DbModels.Interfaces;

public interface ITaggableEntity
{
    ICollection<DbEntityTag> Tags { get; set; }
}
