using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace System.Linq
{
    /// <summary>
    /// Orders entity types (or items that name one) so that every principal of a foreign key comes
    /// before its dependents; types are compared by their root (base) type, and self-references and
    /// cycles do not reorder.
    /// </summary>
    public static class EntityTypeDependencyExtensions
    {
        public static IOrderedEnumerable<IEntityType> OrderByDependency(this IEnumerable<IEntityType> entityTypes)
            => entityTypes.OrderByDependency(m => m);

        public static IOrderedEnumerable<T> OrderByDependency<T>(this IEnumerable<T> items, Func<T, IEntityType> entityTypeSelector)
        {
            var list = items.ToList();
            var types = list.Select(m => entityTypeSelector(m).GetRootType()).Distinct().ToList();
            var ordered = new List<IEntityType>();
            var visiting = new HashSet<IEntityType>();

            void Visit(IEntityType type)
            {
                // A type met again while its principals are still being visited closes a cycle.
                if (ordered.Contains(type) || !visiting.Add(type))
                    return;
                foreach (var principal in GetPrincipals(type).Where(types.Contains))
                    Visit(principal);
                ordered.Add(type);
            }

            foreach (var type in types)
                Visit(type);

            return list.OrderBy(m => ordered.IndexOf(entityTypeSelector(m).GetRootType()));
        }

        /// <summary>
        /// Throws when an item's entity type has a foreign key to a type that no item names.
        /// </summary>
        public static void ThrowIfMissingDependency<T>(this IEnumerable<T> items, Func<T, IEntityType> entityTypeSelector)
        {
            var types = items.Select(m => entityTypeSelector(m).GetRootType()).ToHashSet();
            var missing = types
                .SelectMany(type => GetPrincipals(type).Where(principal => !types.Contains(principal))
                    .Select(principal => $"{type.DisplayName()} -> {principal.DisplayName()}"))
                .ToArray();

            if (missing.Length > 0)
                throw new InvalidOperationException($"These entity types depend on types that are missing: {string.Join(", ", missing)}.");
        }

        private static IEnumerable<IEntityType> GetPrincipals(IEntityType type)
            => type.GetDerivedTypesInclusive()
                .SelectMany(m => m.GetDeclaredForeignKeys())
                .Select(m => m.PrincipalEntityType.GetRootType())
                .Where(m => m != type)
                .Distinct();
    }
}
