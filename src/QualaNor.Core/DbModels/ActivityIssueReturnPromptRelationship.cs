/*
 * Join row between an activity and an activity issue-return prompt, mapped onto the
 * ActivityIssueReturnPrompt table.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Newtonsoft.Json;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
    [Table("ActivityIssueReturnPrompt")]
    [JSViewModel]
    public class ActivityIssueReturnPromptRelationship : DbEntity, ISyncableEntity
    {
        public Guid ActivityId { get; set; }
        [JsonIgnore]
        public virtual Activity Activity { get; set; }

        /// <summary>
        /// The property name differs from the stored column, so the column name is given
        /// explicitly.
        /// </summary>
        [Column("IssueReturnPromptId")] 
        public Guid ActivityIssueReturnPromptId { get; set; }
        [JsonIgnore]
        public virtual ActivityIssueReturnPrompt ActivityIssueReturnPrompt { get; set; }
    }
}
