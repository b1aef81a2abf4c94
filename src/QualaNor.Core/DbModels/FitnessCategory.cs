/*
 * A fitness category is a coded medical fitness status, with flags saying whether a comment is
 * required and whether RCA access is blocked. Users' medical records link to a category through
 * the UserMedicals relationship collection, which is left out of JSON. Validate requires both a
 * code and a description.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using System.Collections.Generic;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.FitnessCategory), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.FitnessCategories), typeof(LocalizedText))]
    public class FitnessCategory : DbEntity, IValidatableEntity
    {
        public FitnessCategory()
        {
            // The collection starts empty rather than null, so code can add relationships to a new
            // category straight away.
            UserMedicals = new List<UserMedicalFitnessCategoryRelationship>();
        }

        [Display(nameof(LocalizedText.FitnessCategory_FitnessCategoryCode), typeof(LocalizedText))]
        public string Code { get; set; }
        
        [Display(nameof(LocalizedText.FitnessCategory_Description), typeof(LocalizedText))]
        public string Description { get; set; }

        [Display(nameof(LocalizedText.FitnessCategory_IsCommentRequired), typeof(LocalizedText))]
        public bool IsCommentRequired { get; set; }

        [Display(nameof(LocalizedText.FitnessCategory_IsRcaAccessBlocked), typeof(LocalizedText))]
        public bool IsRcaAccessBlocked { get; set; }

        /// <summary>
        /// Navigation property to relate users to their medical status
        /// </summary>
        [JsonIgnore]
        [Display(nameof(LocalizedText.FitnessCategory_UserMedicals), typeof(LocalizedText))]
        public virtual ICollection<UserMedicalFitnessCategoryRelationship> UserMedicals { get; set; }

        /// <summary>
        /// The code is checked before the description, so a category missing both reports only the
        /// missing code.
        /// </summary>
        public void Validate()
        {
            // Whitespace-only values such as "  " fail here, just like null or empty ones.
            if (string.IsNullOrWhiteSpace(Code))
            {
                throw new ValidationException(LocalizedText.FitnessCategory_Exception_FitnessCategoryCodeRequired);
            }

            if (string.IsNullOrWhiteSpace(Description))
            {
                throw new ValidationException(LocalizedText.FitnessCategory_Exception_FitnessCategoryDescriptionRequired);
            }
        }
    }
}
