/*
 * Join entity for the DbEntityCommentDbFileEntity table. It links one comment to one attached file
 * through two required Guid keys, and neither navigation is serialized.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels
{
    [Table("DbEntityCommentDbFileEntity")]
    [JSViewModel]
    public class DbEntityCommentDbFileEntityRelationship : DbEntity, ISyncableEntity
    {
        public Guid CommentId { get; set; }
        [JsonIgnore]
        public virtual DbEntityComment Comment { get; set; }

        public Guid FileId { get; set; }
        [JsonIgnore]
        public virtual DbEntityCommentFileEntity File { get; set; }
    }
}
