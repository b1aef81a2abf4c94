using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Represents a facility/location for a customer
    /// </summary>
    [JSViewModel]
    [Display(nameof(LocalizedText.Facility), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.Facilities), typeof(LocalizedText))]
    public class Facility : Scope, IScopeManagedEntity, IValidatableEntity
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Facility"/> class.
        /// </summary>
        public Facility()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the Customer navigation property.
        /// </summary>
        [JsonIgnore]
        public virtual Customer Customer { get; set; }

        /// <summary>
        /// Gets or sets the domain id that the customer belongs to.
        /// </summary>
        /// <value>
        /// The domain id of the customer.
        /// </value>
        public Guid DomainId { get; set; }

        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        /// <value>
        /// The customer id.
        /// </value>
        public Guid? CustomerId { get; set; }

        /// <summary>
        /// Exposes ID under a facility-specific name. It is not mapped, so it adds no column.
        /// Assigning null stores Guid.Empty in ID.
        /// </summary>
        [NotMapped]
        public Guid? FacilityId { get => ID; set => ID = value ?? Guid.Empty; }
        #endregion Properties

        #region IValidatableEntity

        /// <inheritdoc />
        public override string ToString()
        {
            // Returns Name as is, so this is null or blank for a facility that has not passed
            // Validate.
            return Name;
        }

        /// <summary>
        /// Validate the current instance of a facility.
        /// </summary>
        public void Validate()
        {
            // Name must have a value.
            if (string.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.Facility_Exception_FacilitiesNeedName);
            }

            // validate email address if provided
            if (!string.IsNullOrEmpty(EmailAddress) && !RegexUtilities.IsValidEmailAddress(EmailAddress))
            {
                // The rejected address is placed into the localized message so the user can see
                // which value failed.
                throw new ValidationException(string.Format(LocalizedText.Facility_Exception_InvalidEmailAddress, EmailAddress));
            }
        }

        #endregion IValidatableEntity
    }
}
