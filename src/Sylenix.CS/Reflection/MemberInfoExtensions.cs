/*
 * Reads attributes from reflected members, inherited ones included, and derives a display name,
 * description and sort order from them, with fallbacks when an attribute is absent.
 */
using Sylenix.CS.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sylenix.Reflection
{
    public static class MemberInfoExtensions
    {
        /// <summary>
        /// Gets all the attributes of the given type
        /// </summary>
        public static IEnumerable<TAttr> GetAttributes<TAttr>(this MemberInfo member)
            where TAttr : Attribute
        {
            IEnumerable<TAttr> attributes = member.GetCustomAttributes(typeof(TAttr), true).OfType<TAttr>();

            return attributes;
        }

        /// <summary>
        /// Gets the first occurrence of an attribute.
        /// </summary>
        public static TAttr GetAttribute<TAttr>(this MemberInfo member)
            where TAttr : Attribute
        {
            // Sorting on whether the type differs puts attributes of exactly TAttr before derived
            // ones. The sort is stable, so each group keeps the order GetCustomAttributes
            // returned. The result is null when none is found.
            var attribute = member.GetAttributes<TAttr>().OrderBy(m => m.GetType() != typeof(TAttr)).FirstOrDefault();
            return attribute;
        }

        public static string GetDisplayName(this MemberInfo member)
        {
            var attribute = member.GetAttribute<DisplayAttribute>();
            var displayName = attribute?.DisplayName ?? member.Name;
            return displayName;
        }

        public static string GetDescription(this MemberInfo member)
        {
            var attribute = member.GetAttribute<DescriptionAttribute>();
            var description = attribute?.DisplayName;
            return description;
        }

        public static double GetOrder(this MemberInfo member)
        {
            var attribute = member.GetAttribute<OrderAttribute>();
            // Members without the attribute get double.MaxValue, so they come after all ordered
            // members in an ascending sort.
            var order = attribute != null ? attribute.Order : double.MaxValue;
            return order;
        }
    }
}
