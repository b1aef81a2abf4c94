using System;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.Abstract
{
    /// <summary>
    /// Base for entities owned by a domain, with optional customer and facility links.
    /// </summary>
    public abstract class ScopeManagedEntity : DbEntity, IScopeManagedEntity
    {
        public ScopeManagedEntity()
        {
        }

        /// <summary>
        /// Customer or scope ID
        /// </summary>
        public Guid DomainId { get; set; }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        [Display("ScopeManagedEntity_Customer", typeof(LocalizedText))]
        public virtual Customer Customer { get; set; }

        /// <summary>
        /// Optional. A null value means the entity is not linked to a customer.
        /// </summary>
        public Guid? CustomerId { get; set; }


        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        [Display("ScopeManagedEntity_Facility", typeof(LocalizedText))]
        public virtual Facility Facility { get; set; }

        /// <summary>
        /// Optional. A null value means the entity is not linked to a facility.
        /// </summary>
        public Guid? FacilityId { get; set; }

    }
}
