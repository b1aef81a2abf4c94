/*
 * Turns the optional criteria of a media server search into predicates appended to those of the
 * scope-managed base filter; unset criteria add none.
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
    public class MediaServerIndexFilter : ScopeManagedEntityFilter<MediaServer>, ISearchFilter {
        public string SearchTerm { get; set; }

        public string Name { get; set; }


        public MediaServerStatus? Status { get; set; }


        protected override IEnumerable<Expression<Func<MediaServer, bool>>> BuildExpression() {
            var query = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm)) {
                // SearchTerm and Name build the same case-insensitive substring test on the server
                // name, so setting both adds two such predicates.
                query.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            if (!string.IsNullOrEmpty(Name)) {
                query.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));
            }


            // Exact match on the server's status value.
            if (Status.HasValue) {
                query.Add(m => m.Status == Status.Value);
            }

            return query;
        }
    }
}
