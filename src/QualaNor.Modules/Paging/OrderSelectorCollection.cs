/*
 * An ordered list of sort keys that is applied to a query through a Dynamic LINQ ordering string.
 * Before that string is built, each key's path is checked against the entity's public instance
 * properties and fields.
 */
using System.Collections.ObjectModel;
using System.Linq.Dynamic.Core;
using System.Reflection;
using Sylenix.Linq;

namespace QualaNor.Modules.Paging
{
    public class OrderSelectorCollection
        : Collection<OrderSelector>
    {
        public IOrderedQueryable<TEntity> Apply<TEntity>(IQueryable<TEntity> source)
        {
            // Validation runs first, so an unknown name raises ArgumentException naming it instead
            // of reaching the dynamic parser.
            foreach (var selector in this)
                if (!IsMemberPath(typeof(TEntity), selector.PropertyName))
                    throw new ArgumentException($"'{selector.PropertyName}' is not a property of {typeof(TEntity).Name}.");

            var sourceOrderBy = ToOrdering();
            // With an empty collection the ordering string is empty, so a constant key is used
            // and the rows keep their source order.
            var orderedSource = Count == 0 ? source.OrderBy(e => 0) : source.OrderBy(sourceOrderBy);

            return orderedSource;
        }

        /// <summary>
        /// Walks a dotted path segment by segment, ignoring case, and moves to each member's type.
        /// For example, "customer.name" resolves Customer and then Name on that type. Indexers,
        /// methods and null or blank paths all fail.
        /// </summary>
        private static bool IsMemberPath(Type type, string? path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;

            foreach (var segment in path.Split('.'))
            {
                var member = type.GetMember(segment, MemberTypes.Property | MemberTypes.Field,
                                            BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy)
                                 .FirstOrDefault();

                if (member is PropertyInfo property && property.GetIndexParameters().Length == 0)
                    type = property.PropertyType;
                else if (member is FieldInfo field)
                    type = field.FieldType;
                else
                    return false;
            }

            return true;
        }

        public string ToOrdering()
        {
            // Keys are joined in list order, so [Name ascending, Date descending] gives "Name,Date
            // desc" and the first key takes priority.
            var dynamicOrderBy = this.Select(m => m.IsDescending ? m.PropertyName + " desc" : m.PropertyName)
                                      .StringJoin(",");

            return dynamicOrderBy;
        }
    }
}
