/*
 * Defines the company entity: a named business with an optional address, contact details and a
 * code, which owns collections of departments and tags. Validate runs three checks in order: a
 * non-empty name, a well-formed email address when one is given, and an absolute http or https URL
 * when Url is non-null. The first check that fails throws a localized ValidationException, and the
 * remaining checks do not run. ToString returns Name, so a company without a name renders as null.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Universal.Classes;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Represents a business company including location and contact information.
    /// </summary>
    /// <seealso cref="DbEntity" />
    [JSViewModel]
    [Display(nameof(LocalizedText.Company), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.Companies), typeof(LocalizedText))]
    public class Company : DbEntity, IValidatableEntity, ITaggableEntity
    {
        #region Public Properties

        /// <summary>
        /// Required: Validate rejects a null or empty name, but a name of only whitespace passes.
        /// </summary>
        [Display(nameof(LocalizedText.Company_Name), typeof(LocalizedText))]
        public string Name { get; set; }


        [Newtonsoft.Json.JsonIgnore]
        [Display(nameof(LocalizedText.Company_Address), typeof(LocalizedText))]
        public virtual Address Address { get; set; }


        /// <summary>
        /// Nullable, so a company can exist with no address id at all.
        /// </summary>
        public Guid? AddressId { get; set; }


        [Display(nameof(LocalizedText.Company_ContactName), typeof(LocalizedText))]
        public string ContactName { get; set; }


        [Display(nameof(LocalizedText.Company_EmailAddress), typeof(LocalizedText))]
        public string EmailAddress { get; set; }


        [Display(nameof(LocalizedText.Company_Telephone), typeof(LocalizedText))]
        public string Telephone { get; set; }


        [Display(nameof(LocalizedText.Company_Url), typeof(LocalizedText))]
        public string Url { get; set; }


        [Display(nameof(LocalizedText.Company_Code), typeof(LocalizedText))]
        public string Code { get; set; }

        #endregion


        #region Public Navigation Properties

        [Newtonsoft.Json.JsonIgnore]
        [Display(nameof(LocalizedText.Company_Departments), typeof(LocalizedText))]
        public virtual ICollection<Department> Departments { get; set; }


        [Newtonsoft.Json.JsonIgnore]
        [Display(nameof(LocalizedText.Company_Tags), typeof(LocalizedText))]
        public virtual ICollection<DbEntityTag> Tags { get; set; }

        #endregion


        #region Construction

        public Company()
        {
            // Both collections start empty, so callers can add departments and tags to a new
            // company without checking for null.
            Departments = new List<Department>();
            Tags = new List<DbEntityTag>();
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
            if (string.IsNullOrEmpty(Name))
             {
                throw new ValidationException(LocalizedText.Company_Exception_NameRequired);
            }

            // Email is optional: a null or empty value skips the check. Any other value must pass
            // RegexUtilities, and a rejected address is included in the message.
            if (!string.IsNullOrEmpty(EmailAddress) && !RegexUtilities.IsValidEmailAddress(EmailAddress))
             {
                throw new ValidationException( string.Format( LocalizedText.Company_Exception_InvalidEmailAddress, EmailAddress ) );
            }

            if (Url != null && (!Uri.TryCreate(Url, UriKind.Absolute, out Uri result) || (result.Scheme != Uri.UriSchemeHttp && result.Scheme != Uri.UriSchemeHttps)))
            {
                throw new ValidationException(LocalizedText.Company_ValidationException_InvalidUrl);
            }
        }
        
        #endregion
    }
}
