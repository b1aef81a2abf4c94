/*
 * Produces the predicate list for searching passbook records, appending to the base filter's
 * conditions. Free-text words are checked against the sender's and the receiver's first name, last
 * name and user number. The user, facility and book number each narrow the results by exact match.
 * The comma-separated sender and receiver id lists are each turned into a single combined entry
 * through Or().
 */
using Sylenix.CS.Attributes;
using Sylenix.Linq.Expressions;
using Sylenix.Observable.EntityFramework;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.ClassifiedWorkers.Models.Filters
{
    [JSViewModel]
    public class PassbookRecordIndexFilter : DbEntityIndexFilter<PassbookRecord>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public Guid? UserId { get; set; }
        public Guid? FacilityId { get; set; }
        public string BookNo { get; set; }
        public string SentOutByIds { get; set; }
        public string ReceivedByIds { get; set; }

        protected override IEnumerable<Expression<Func<PassbookRecord, bool>>> BuildExpression()
        {
            var ls = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
                {
                    // A word matches when it appears in any of the six fields. Each navigation
                    // property and field is null-checked before ToUpper, so a record with no
                    // sender or no receiver can still match through the other.
                    ls.Add(m =>
                        (m.SentOutBy != null && m.SentOutBy.FirstName != null && m.SentOutBy.FirstName.ToUpper().Contains(searchTerm))
                        || (m.SentOutBy != null && m.SentOutBy.LastName != null && m.SentOutBy.LastName.ToUpper().Contains(searchTerm))
                        || (m.SentOutBy != null && m.SentOutBy.UserNumber != null && m.SentOutBy.UserNumber.ToUpper().Contains(searchTerm))                      
                        || (m.ReceivedBy != null && m.ReceivedBy.FirstName != null && m.ReceivedBy.FirstName.ToUpper().Contains(searchTerm))
                        || (m.ReceivedBy != null && m.ReceivedBy.LastName != null && m.ReceivedBy.LastName.ToUpper().Contains(searchTerm))
                        || (m.ReceivedBy != null && m.ReceivedBy.UserNumber != null && m.ReceivedBy.UserNumber.ToUpper().Contains(searchTerm)));         
                }

            }

            if (UserId.HasValue)
            {
                ls.Add(m => m.UserId == UserId);
            }

            // A record has no facility of its own; it belongs to its worker's facility.
            if (FacilityId.HasValue)
            {
                ls.Add(m => m.User.FacilityId == FacilityId);
            }

            if (!string.IsNullOrEmpty(BookNo))
            {
                // Book number uses plain equality, not the upper-cased substring match used for
                // the search words.
                ls.Add(m => m.BookNo == BookNo);
            }

            if (!string.IsNullOrEmpty(SentOutByIds))
            {
                // Each comma-separated part goes through Guid.Parse, which throws on a malformed
                // or empty part such as the one after a trailing comma. For "id1,id2", the two
                // equality predicates are handed to Or() and added as one list entry.
                var expressions = SentOutByIds.Split(',').Select(m => Guid.Parse(m)).Select(s => (Expression<Func<PassbookRecord, bool>>)(s1 => s1.SentOutById == s));
                ls.Add(expressions.Or());
            }

            if (!string.IsNullOrEmpty(ReceivedByIds))
            {
                // This repeats the sender-id handling, applied to ReceivedById.
                var expressions = ReceivedByIds.Split(',').Select(m => Guid.Parse(m)).Select(s => (Expression<Func<PassbookRecord, bool>>)(s1 => s1.ReceivedById == s));
                ls.Add(expressions.Or());
            }



            return ls;
        }
    }
}
