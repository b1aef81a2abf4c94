/*
 * Builds the conditions for listing custom resources: Key and Value match as case-insensitive
 * substrings and IsCustomized as an exact flag. Each is added only when set, so an empty filter
 * yields no conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Modules.Enterprise.Models.Filters;

[JSViewModel]
public class CustomResourceIndexFilter
    : IndexFilter<CustomResource>
{
    public string Key { get; set; }
    public string Value { get; set; }
    public bool? IsCustomized { get; set; }

    protected override IEnumerable<Expression<Func<CustomResource, bool>>> BuildExpression()
    {
        var expressions = new List<Expression<Func<CustomResource, bool>>>();

        if (!string.IsNullOrEmpty(Key))
        {
            expressions.Add(
                m => m.Key.ToUpper().Contains(Key.ToUpper())
            );
        }

        if (!string.IsNullOrEmpty(Value))
        {
            expressions.Add(
                m => m.Value.ToUpper().Contains(Value.ToUpper())
            );
        }

        // IsCustomized has three states: null keeps both customized and default entries, while
        // true or false keeps only the matching ones.
        if (IsCustomized.HasValue)
        {
            expressions.Add(
                m => m.IsCustomized == IsCustomized.Value
            );
        }

        return expressions;
    }
}
