using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// <see cref="Tag"/> that describes an <see cref="Abstract.DbEntity"/>
    /// </summary>
    /// <seealso cref="QualaNor.Observable.Models.DbEntity" />
    [JSViewModel]
    [Table("DbEntityTags")]
    public class DbEntityTag : DbEntity, IValidatableEntity
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the <see cref="Tag"/>
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        [JsonIgnore]
        public virtual Tag Tag { get; set; }


        /// <summary>
        /// Gets or sets the ID of the associated <see cref="Tag"/>.
        /// </summary>
        /// <value>
        /// The tag identifier.
        /// </value>
        public Guid TagId { get; set; }

        /// <summary>
        /// Gets or sets the ID of the associated <see cref="Asset"/>.
        /// </summary>
        /// <value>
        /// The asset identifier.
        /// </value>
        public Guid? AssetId { get; set; }
        [JsonIgnore]
        public virtual Asset Asset { get; set; }

        /// <summary>
        /// Gets or sets the associated <see cref="DbModels.Company"/>
        /// </summary>
        [JsonIgnore]
        public virtual Company Company { get; set; }

        public Guid? CompanyId { get; set; }

        /// <summary>
        /// Gets or sets the associated <see cref="DbModels.Department"/>
        /// </summary>
        [JsonIgnore]
        public virtual Department Department { get; set; }

        public Guid? DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the associated <see cref="User"/>.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        [JsonIgnore]
        public virtual User User { get; set; }

        public Guid? UserId { get; set; }
        #endregion
        
        #region Overrides

        public override string ToString()
        {
            // Falls back to the base text when Tag is not loaded or its Value is null.
            return Tag?.Value ?? base.ToString();
        }
        
        #endregion

        #region Validation

        /// <summary>
        /// Ensures that a tag has at least one but no more than one <see cref="Abstract.DbEntity"/>
        /// </summary>
        /// <exception cref="ValidationException"></exception>
        public virtual void Validate()
        {
            // Exactly one owner ID must be set. For example, AssetId and UserId both set gives a
            // length of 2 and fails, and none set gives 0 and fails. TagId is not counted. A new
            // owner type must add its ID here, or tags on it always fail as having no owner.
            var entities = new Guid?[] {AssetId, UserId, DepartmentId, CompanyId}
                .Where(id => id.HasValue)
                .ToArray();
            
            // Checked before the upper bound, so an empty tag reports the missing owner.
            if (entities.Length == 0)
            {
                throw new ValidationException(LocalizedText.DbEntityTag_Exception_DbEntityRequired);
            }

            if (entities.Length > 1)
            {
                throw new ValidationException(LocalizedText.DbEntityTag_Exception_OnlyOneDbEntityAllowed);
            }
        }

        #endregion
    }
}
