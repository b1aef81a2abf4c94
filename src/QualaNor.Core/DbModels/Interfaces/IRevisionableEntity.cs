/*
 * An entity exposing a settable EntityRevision, an owned type, through Revision.
 */
using QualaNor.Core.DbModels.OwnedTypes;

namespace QualaNor.Core.DbModels.Interfaces;

public interface IRevisionableEntity
{
    EntityRevision Revision { get; set; }
}
