/*
 * Entities carry a non-nullable DomainId and nullable CustomerId and FacilityId.
 */
using System;

namespace QualaNor.Core.DbModels.Interfaces;

public interface IScopeManagedEntity
{
    public Guid DomainId { get; set; }

    public Guid? CustomerId { get; set; }

    public Guid? FacilityId { get; set; }
}
