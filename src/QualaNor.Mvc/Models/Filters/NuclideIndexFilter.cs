/*
 * Builds the nuclide predicate list by appending optional criteria to the base predicates. The
 * criteria are a free search term, separate name and symbol matches, and a decay-emission flag
 * test. Each text criterion is a case-insensitive substring match that uppercases both sides.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class NuclideIndexFilter : DbEntityIndexFilter<Nuclide>, ISearchFilter
    {
        public string SearchTerm
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Symbol
        {
            get;
            set;
        }

        public DecayEmissionType? DecayEmissionType
        {
            get;
            set;
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<Func<Nuclide, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Because && binds tighter than ||, a nuclide matches when either its name or its
                // symbol contains the term. Each null check guards only its own side, so a null
                // Name does not block a Symbol match.
                expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()) || m.Symbol != null && m.Symbol.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            if (!string.IsNullOrEmpty(Name))
            {
                expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));
            }

            if (!string.IsNullOrEmpty(Symbol))
            {
                expressions.Add(m => m.Symbol != null && m.Symbol.ToUpper().Contains(Symbol.ToUpper()));
            }

            if (DecayEmissionType.HasValue)
            {
                // HasFlag is true only when every bit of the requested value is set in the
                // nuclide's flags, so a combined request value needs all of its bits present.
                expressions.Add(m => m.DecayEmissionType.HasFlag(DecayEmissionType.Value));
            }

            return expressions;
        }
    }
}
