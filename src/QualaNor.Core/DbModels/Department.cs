/*
 * Defines a department: a name and a code, an optional owning company, and a collection of tags.
 * Validate only requires a non-empty name and throws a localized ValidationException otherwise.
 * Code and CompanyId are never checked.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Department within a business.
    /// </summary>
    /// <seealso cref="DbEntity" />
    [JSViewModel(Controller = "Department", GetMethod = "GetDepartment")]
    [Display(nameof(LocalizedText.Department), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.Departments), typeof(LocalizedText))]
    public class Department : DbEntity, IValidatableEntity, ITaggableEntity
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the ID of the associated <see cref="DbModels.Company"/>
        /// </summary>
        public Guid? CompanyId { get; set; }
        /// <summary>
        /// Navigation for CompanyId. It is left out of JSON, so a serialized department carries
        /// only the id.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [Display(nameof(LocalizedText.Department_Company), typeof(LocalizedText))]
        public virtual Company Company { get; set; }


        [Display(nameof(LocalizedText.Department_Name), typeof(LocalizedText))]
        public string Name { get; set; }


        [Display(nameof(LocalizedText.Department_Code), typeof(LocalizedText))]
        public string Code { get; set; }


        [Newtonsoft.Json.JsonIgnore]
        [Display(nameof(LocalizedText.Department_Tags), typeof(LocalizedText))]
        public virtual ICollection<DbEntityTag> Tags { get; set; }

        #endregion


        #region Construction

        public Department()
        {
            // Starts empty so tags can be added to a new department without checking for null.
            Tags = new List<DbEntityTag>();
        }

        #endregion


        #region Validation

        public void Validate()
        {
            // Whitespace-only names pass, because IsNullOrEmpty is used rather than
            // IsNullOrWhiteSpace.
            if (string.IsNullOrEmpty(Name))
            {
                throw new ValidationException(LocalizedText.Department_Exception_NameRequired);
            }
        }
        
        #endregion
    }
}
