/*
 * Listing criteria for comments. Identifier properties add exact-match tests, and the content text
 * is split into words that each add their own substring test. The attachment flag selects comments
 * with or without attachments. Unset properties add nothing to the base predicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using LinqKit;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class DbEntityCommentIndexFilter : DbEntityIndexFilter<DbEntityComment>
    {
        public Guid? CommenterId { get; set; }
        public Guid? AssetId { get; set; }
        public Guid? RoutineTestResultId { get; set; }
        public Guid? UserId { get; set; }
        public string Content { get; set; }

        [Display("DbEntityCommentIndexFilter_HasAttachments", typeof(LocalizedText))]
        public bool? HasAttachments { get; set; }

        protected override IEnumerable<Expression<Func<DbEntityComment, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            if (CommenterId.HasValue) expressions.Add(m => m.CommenterId == CommenterId);
            if (AssetId.HasValue) expressions.Add(m => m.AssetId == AssetId);
            if (RoutineTestResultId.HasValue) expressions.Add(m => m.RoutineTestResultId == RoutineTestResultId);
            if (UserId.HasValue) expressions.Add(m => m.UserId == UserId);
            if (!string.IsNullOrEmpty(Content))
            {
                // A Content of "red pump" becomes the terms "RED" and "PUMP", and each is tested
                // separately, so word order in the comment does not matter. A Content made only of
                // spaces yields no terms.
                foreach (var searchTerm in Content.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
                {
                    // Each foreach iteration captures its own searchTerm variable, so every
                    // predicate keeps its own word.
                    expressions.Add(m => m.Content != null && m.Content.ToUpper().Contains(searchTerm));
                }
            }
            if (HasAttachments.HasValue) expressions.Add(m => m.Attachments.Any() == HasAttachments.Value);

            return expressions;
        }
    }
}
