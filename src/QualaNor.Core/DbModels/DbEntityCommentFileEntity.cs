using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using System.Collections.Generic;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// A file attachment for a <see cref="DbEntityComment"/>
    /// </summary>
    /// <seealso cref="DbFileEntity" />
    [JSViewModel]
    public class DbEntityCommentFileEntity : DbFileEntity
    {
        /// <summary>
        /// Comments is a collection, so one file can be attached to several comments. It starts
        /// empty rather than null.
        /// </summary>
        public DbEntityCommentFileEntity()
        {
            Comments = new List<DbEntityComment>();
        }

        /// <summary>
        /// Gets the comments to which the file is attached.
        /// </summary>
        /// <value>
        /// The comments.
        /// </value>
        [JsonIgnore]
        public virtual ICollection<DbEntityComment> Comments { get; set; }
    }
}
