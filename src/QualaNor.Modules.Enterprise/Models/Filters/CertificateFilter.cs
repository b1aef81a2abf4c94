/*
 * Narrows the certificate list by a free-text term matched case-insensitively as a substring of
 * each certificate's display string; a null or empty term adds no condition.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security.Cryptography.X509Certificates;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.Enterprise.Models.Filters;

public class CertificateFilter
    : IndexFilter<X509Certificate2>, ISearchFilter
{
    public string SearchTerm { get; set; }

    protected override IEnumerable<Expression<Func<X509Certificate2, bool>>> BuildExpression()
    {
        var expressions = new List<Expression<Func<X509Certificate2, bool>>>();
        
        if (!string.IsNullOrEmpty(SearchTerm))
        {
            // Both sides are upper-cased, so "web" matches "WEB-01 Server".
            expressions.Add(
                m => m.GetDisplayString().ToUpper().Contains(SearchTerm.ToUpper())
            );
        }
        
        return expressions;
    }
}
