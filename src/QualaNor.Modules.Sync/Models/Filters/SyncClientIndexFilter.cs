/*
 * Builds the predicates that narrow a query of sync clients. It starts from the predicates
 * returned by the base filter and appends one more for each filter property that is set. A null or
 * empty string adds nothing, and neither does a null nullable value, so an empty filter returns
 * only the base predicates. How the list is applied to a query is left to the base class.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.Sync.Models.Filters
{
    [JSViewModel]
    public class SyncClientIndexFilter : DbEntityIndexFilter<SyncClient>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public string MachineName { get; set; }
        public string ApplicationVersion { get; set; }
        public bool? IsSyncAllowed { get; set; }
        public bool? IsConnected { get; set; }

        public DateTime? DateDisconnectedTo { get; set; }

        protected override IEnumerable<Expression<Func<SyncClient, bool>>> BuildExpression()
        {
            var listExpressions = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Upper-casing both sides makes this a case-insensitive substring match on the
                // machine name, and clients with no machine name never match. MachineName below
                // builds the same test, so setting both adds two name predicates.
                listExpressions.Add((SyncClient m) => m.MachineName != null && m.MachineName.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            if (!string.IsNullOrEmpty(MachineName))
            {
                listExpressions.Add((SyncClient m) => m.MachineName != null && m.MachineName.ToUpper().Contains(MachineName.ToUpper()));
            }

            if (!string.IsNullOrEmpty(ApplicationVersion))
            {
                // This is exact equality, unlike the substring matching used on the machine name.
                listExpressions.Add((SyncClient m) => m.ApplicationVersion == ApplicationVersion);
            }

            if (IsSyncAllowed.HasValue)
            {
                listExpressions.Add((SyncClient m) => m.IsSyncAllowed == IsSyncAllowed.Value);
            }

            if (IsConnected.HasValue)
            {
                listExpressions.Add((SyncClient m) => m.IsConnected == IsConnected.Value);
            }

            if (DateDisconnectedTo.HasValue)
            {
                // Copying the value into a local makes the expression capture this DateTime. The
                // other predicates capture the filter object and read its property each time they
                // are evaluated.
                var dateDisconnectedTo = DateDisconnectedTo.Value;
                // Clients that have never disconnected are excluded. The bound is inclusive, so a
                // client disconnected exactly at DateDisconnectedTo matches.
                listExpressions.Add((SyncClient m) => m.DateDisconnected.HasValue && m.DateDisconnected.Value <= dateDisconnectedTo);
            }

            return listExpressions;
        }

    }
}
