using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// An entity that represents a customer or customer group.
    /// </summary>
    [JSViewModel(Controller = "Customer", GetMethod = "GetCustomer")]
    [Display(nameof(LocalizedText.Customer), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.Customers), typeof(LocalizedText))]
    public class Customer : Scope, IScopeManagedEntity, IValidatableEntity
    {
        #region Private Variables

        /// <summary>
        /// Backing field for Facilities. The property adds no logic, so assigning null through it
        /// leaves the collection null.
        /// </summary>
        private ICollection<Facility> facilities;

        #endregion


        #region Public Properties

        [JsonIgnore]
        public virtual ICollection<Facility> Facilities
        {
            get => facilities;
            set => facilities = value;
        }


        /// <summary>
        /// Gets or sets the domain ID.
        /// </summary>
        /// <value>
        /// The domain ID.
        /// </value>
        public Guid DomainId { get; set; }


        /// <summary>
        /// Gets or sets the customer ID.
        /// </summary>
        /// <value>
        /// The customer identifier.
        /// </value>
        [NotMapped]
        public Guid? CustomerId
        {
            // Alias for ID and not mapped, so there is no separate column.
            get => ID;
            // Assigning null writes Guid.Empty to ID, so reading back gives Guid.Empty, not null.
            set => ID = value ?? Guid.Empty;
        }


        /// <summary>
        /// Gets or sets the ID of the Facility
        /// </summary>
        [NotMapped]
        public Guid? FacilityId
        {
            // Always reads null. Assigning null is accepted and does nothing, so code that copies
            // a null through still works. Any other value throws.
            get => null;
            set
            {
                if (value != null)
                {
                    throw new InvalidOperationException($"{nameof(Customer)}.{nameof(FacilityId)} cannot be set to a non-null value.");
                }
            }
        }

        #endregion


        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Customer"/> class.
        /// </summary>
        public Customer()
        {
            // Non-null after construction, so facilities can be added without a null check.
            facilities = new List<Facility>();
        }

        #endregion


        #region DbEntity Overrides
        
        public override string ToString()
        {
            return Name;
        }
        
        #endregion


        #region Validation

        public void Validate()
        {
            // Stricter than Company and Department: a name of only whitespace is rejected here.
            if (string.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.Customer_Exception_CustomersNeedName);
            }

            // Email is optional: null or empty skips the check, and any other value must match the
            // email pattern.
            if (!string.IsNullOrEmpty(EmailAddress) && !RegexUtilities.IsValidEmailAddress(EmailAddress))
            {
                throw new ValidationException(string.Format(LocalizedText.Customer_Exception_InvalidEmailAddress, EmailAddress));
            }
        }

        #endregion
    }
}
