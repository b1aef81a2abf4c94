/*
 * Turns the optional criteria of a live feed search into a list of predicates, added on top of
 * those from the scope-managed base filter; each unset criterion adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.Video.Models.Filters {
    // Model for search and filter functionality
    [JSViewModel]
    public class LiveFeedIndexFilter : ScopeManagedEntityFilter<LiveFeed>, ISearchFilter {
        public string SearchTerm { get; set; }

        public string Name { get; set; }

        public Guid? MediaServerId { get; set; }

        public Guid? StatusId { get; set; }
        
        public PtzProtocol? PtzProtocol { get; set; }
        
        public bool? IsEnabled { get; set; }


        /// <summary>
        /// Null or empty strings and null values are skipped, so a filter with nothing set returns
        /// only the base predicates.
        /// </summary>
        protected override IEnumerable<Expression<Func<LiveFeed, bool>>> BuildExpression() {
            var query = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm)) {
                // Upper-casing both sides makes the match case-insensitive: a term of "cam"
                // matches a feed named "Front CAMera", and feeds with no name never match.
                query.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            if (!string.IsNullOrEmpty(Name)) {
                query.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));
            }

            if (IsEnabled.HasValue) {
                // Compares against the feed's status record, not against a field on the feed
                // itself.
                query.Add(m => m.Status.IsEnabled == IsEnabled);
            }
            
            if (MediaServerId.HasValue) {
                query.Add(m => m.MediaServerId == MediaServerId.Value);
            }

            if (StatusId.HasValue) {
                query.Add(m => m.StatusId == StatusId.Value);
            }

            if (PtzProtocol.HasValue) {
                query.Add(m => m.PtzProtocol == PtzProtocol.Value);
            }

            return query;
        }
    }
}
