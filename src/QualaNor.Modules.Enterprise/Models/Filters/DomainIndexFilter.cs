/*
 * Extends the base entity filter for domains with case-insensitive substring searches on Name and
 * DomainName, keeping every condition the base class builds.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Modules.Enterprise.Models.Filters;

[JSViewModel]
public class DomainIndexFilter
    : DbEntityIndexFilter<Domain>
{
    public string Name { get; set; }
    public string DomainName { get; set; }

    protected override IEnumerable<Expression<Func<Domain, bool>>> BuildExpression()
    {
        var expressions = new List<Expression<Func<Domain, bool>>>(base.BuildExpression());

        if (!string.IsNullOrEmpty(Name))
        {
            // The null check drops domains without a name once a name term is given, instead of
            // calling ToUpper on null.
            expressions.Add(
                m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper())
            );
        }

        if (!string.IsNullOrEmpty(DomainName))
        {
            expressions.Add(
                m => m.DomainName != null && m.DomainName.ToUpper().Contains(DomainName.ToUpper())
            );
        }

        return expressions;
    }
}
