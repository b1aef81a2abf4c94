using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// A comment left on a <see cref="Abstract.DbEntity"/>
    /// </summary>
    /// <seealso cref="DbEntity" />
    [JSViewModel]
    public class DbEntityComment : DbEntity, IValidatableEntity
    {
        #region Public Properties

        [Display(nameof(LocalizedText.DbEntityComment_Content), typeof(LocalizedText))]
        public string Content { get; set; }

        [Display(nameof(LocalizedText.DbEntityComment_IsPinned), typeof(LocalizedText))]
        public bool IsPinned { get; set; }

        /// <summary>
        /// Decides which rule applies to CommenterId in Validate.
        /// </summary>
        public bool IsSystemGenerated { get; set; }

        /// <summary>
        /// The ID of the <see cref="User"/> for whom the comment pertains.
        /// </summary>
        public Guid? CommenterId { get; set; }
        /// <summary>
        /// Navigations here are excluded from JSON, so clients receive only the foreign key IDs.
        /// </summary>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DbEntityComment_Commenter), typeof(LocalizedText))]
        public virtual User Commenter { get; set; }


        /// <summary>
        /// Gets or sets the ID of the <see cref="Abstract.Asset" /> on which this comment applies
        /// </summary>
        /// <value>
        /// The asset identifier.
        /// </value>
        public Guid? AssetId { get; set; }
        [JsonIgnore]
        public virtual Asset Asset { get; set; }

        /// <summary>
        /// Gets or sets the ID of the <see cref="RoutineTestResult" /> on which this comment applies
        /// </summary>
        /// <value>
        /// The ID of the result.
        /// </value>
        public Guid? RoutineTestResultId { get; set; }
        [JsonIgnore]
        public virtual RoutineTestResult RoutineTestResult { get; set; }

        /// <summary>
        /// Gets or sets the ID of the subject <see cref="DbModels.User" />
        /// </summary>
        public Guid? UserId { get; set; }
        [JsonIgnore]
        public virtual User User { get; set; }

        /// <summary>
        /// Gets or sets the attachments.
        /// </summary>
        /// <value>
        /// The attachments.
        /// </value>
        [JsonIgnore]
        [Display(nameof(LocalizedText.DbEntityComment_Attachments), typeof(LocalizedText))]
        public virtual ICollection<DbEntityCommentFileEntity> Attachments { get; set; }

        #endregion


        #region Construction

        /// <summary>
        /// Starts empty rather than null, so attachments can be added to a new comment directly.
        /// </summary>
        public DbEntityComment()
        {
            Attachments = new List<DbEntityCommentFileEntity>();
        }

        #endregion


        #region DbEntity Overrides
        
        public override string ToString()
        {
            // An unloaded or null Commenter renders as an empty string between the colon and the
            // date.
            return $"{DateCreated} - {Commenter}: {Content}";
        }
        
        #endregion


        #region Validation

        /// <summary>
        /// Validates comment integrity.
        /// </summary>
        /// <exception cref="ValidationException">These conditions must be met: 
        /// 
        /// - If comment is system generated, commenter must be NULL.
        /// - If comment is not system generated, commenter must be specified.
        /// - Both <see cref="Content"/> and one or more of <see cref="UserId"/>, <see cref="AssetId"/>, or <see cref="RoutineTestResultId"/> must be specified.</exception>
        /// <remarks>A generated comment may not have a commenter, but may still be required to pertain to an <see cref="Asset"/> or even a <see cref="User"/> for security and organizational purposes.</remarks>
        public virtual void Validate()
        {
            // Only CommenterId is checked, not the Commenter navigation. A comment with Commenter
            // set but CommenterId still null fails here.
            if (IsSystemGenerated)
            {
                if (CommenterId is not null)
                {
                    throw new ValidationException(LocalizedText.DbEntityComment_Exception_CommenterMustBeNull);
                }
            }
            
            // Together with the check above, this means exactly one state is valid:
            // system-generated with no commenter, or user-written with a commenter.
            if (!IsSystemGenerated)
            {
                if (CommenterId is null)
                {
                    throw new ValidationException(LocalizedText.DbEntityComment_Exception_CommenterRequired);
                }
            }

            // IsNullOrEmpty lets content of only whitespace through.
            if (string.IsNullOrEmpty(Content))
            {
                throw new ValidationException(LocalizedText.DbEntityComment_Exception_ContentRequired);
            }

            // At least one target is required, but several may be set at once; unlike DbEntityTag,
            // multiple targets are not rejected.
            if (AssetId is null && RoutineTestResultId is null && UserId is null)
            {
                throw new ValidationException(LocalizedText.DbEntityComment_Exception_EntityRequired);
            }
        }
        #endregion
    }
}
