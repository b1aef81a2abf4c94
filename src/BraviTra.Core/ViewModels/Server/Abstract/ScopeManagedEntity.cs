/*
 * Adds the scope an entity belongs to: a domain id that must always have a value, plus optional
 * customer and facility ids, each raising a change notification through SetProperty.
 */
using System;

namespace BraviTra.Core.ViewModels.Server.Abstract {
  public abstract class ScopeManagedEntity : Entity {
    #region Variables

    Guid domainId;
    Guid? customerId;
    Guid? facilityId;

    #endregion

    #region Properties

    public Guid DomainId { get => domainId; set => SetProperty(ref domainId, value); }
    public Guid? CustomerId { get => customerId; set => SetProperty(ref customerId, value); }
    public Guid? FacilityId { get => facilityId; set => SetProperty(ref facilityId, value); }

    #endregion
  }
}
