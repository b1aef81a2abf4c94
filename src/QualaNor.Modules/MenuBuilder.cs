/*
 * Collects top-level menu groups keyed by title and keeps only the items the current user may
 * open. Each group passed to AddOrUpdateGroup is run through a fresh MenuGroupBuilder, which
 * applies the access checks. A group whose title is already present is merged with it rather than
 * added twice. Build then sorts the items inside each group, and then the groups themselves.
 */
using QualaNor.Authentication;
using Sylenix.Linq;
using Sylenix.Mvc.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Modules
{
    public class MenuBuilder
    {
        /// <summary>
        /// Groups in registration order; Build returns a sorted array but rewrites each group's
        /// Items in place.
        /// </summary>
        private readonly List<GroupMenuItem> menuGroups = [];
        private readonly IAuthContext authContext;
        private readonly IViewAuthorizationHandler viewAuthorizationHandler;

        public MenuBuilder(IServiceProvider serviceProvider, IAuthContext authContext, IViewAuthorizationHandler viewAuthorizationHandler)
        {
            ServiceProvider = serviceProvider;
            this.authContext = authContext;
            this.viewAuthorizationHandler = viewAuthorizationHandler;
        }

        public IServiceProvider ServiceProvider { get; }

        public MenuBuilder AddOrUpdateGroup(GroupMenuItem groupMenuItem)
        {
            // A second registration under an existing title merges into that group instead of
            // creating a sibling.
            if (menuGroups.Any(m => m.Title == groupMenuItem.Title, out var existing))
            {
                var existingItems       = existing.Items ??            Array.Empty<MenuItem>();
                var newItems            = groupMenuItem.Items ??       Array.Empty<MenuItem>();
                // Union relies on MenuItem equality, so UrlMenuItem entries with the same Title
                // and Url appear once, and the existing copy wins.
                var allMenuItems        = existingItems.Union(newItems).ToArray();
                
                // Existing values take priority, and the new group only fills an Icon or Order
                // that is null; the sys-admin flag is set if either group has it.
                var merged = new GroupMenuItem(existing.Title, existing.Hint)
                {
                    Icon            = existing.Icon ?? groupMenuItem.Icon,
                    Order           = existing.Order ?? groupMenuItem.Order,
                    IsSysAdminOnly  = existing.IsSysAdminOnly || groupMenuItem.IsSysAdminOnly,
                    Items           = allMenuItems
                };

                var menugroupSubItems = new MenuGroupBuilder(ServiceProvider, authContext, viewAuthorizationHandler).AddGroup(merged).Build();

                // If filtering leaves nothing, the existing group stays unchanged and the merge is
                // dropped.
                if (menugroupSubItems.Any())
                {
                    // The merged group replaces the old one at the same index, so registration
                    // order is kept.
                    var indexer         = menuGroups.IndexOf(existing);

                    merged.Items        = menugroupSubItems.ToArray();
                    menuGroups[indexer] = merged;
                }
            }
            else
            {
                // A new group is added even when filtering leaves it with no items.
                var menuItems = new MenuGroupBuilder(ServiceProvider, authContext, viewAuthorizationHandler).AddGroup(groupMenuItem).Build();

                groupMenuItem.Items = menuItems.ToArray();

                menuGroups.Add(groupMenuItem);
            }

            return this;
        }

        public IReadOnlyCollection<GroupMenuItem> Build()
        {
            // Within each group, items with an Order come first, sorted by Order and then by
            // Title, and items without an Order follow, sorted by Title. For example, Orders 2,
            // null, 1 become 1, 2, null.
            foreach (var menuGroup in menuGroups)
                if (menuGroup.Items.Any())
                {
                    var orderedSubmenus = menuGroup.Items
                                                    .OrderByDescending(m => m.Order.HasValue)
                                                    .ThenBy(m => m.Order)
                                                    .ThenBy(m => m.Title)
                                                    .ToArray();

                    menuGroup.Items = orderedSubmenus;
                }

            // Groups are ranked by the same rule as their items.
            return  menuGroups.OrderByDescending(m => m.Order.HasValue)
                              .ThenBy(m => m.Order)
                              .ThenBy(m => m.Title)
                              .ToArray();
        }
    }
}
