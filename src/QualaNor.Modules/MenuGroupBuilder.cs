/*
 * Filters menu items by the current user's access and flattens groups that end up too small. URL
 * items pass if they are sys-admin-only and the user is a system admin; otherwise they pass if the
 * view authorization handler grants their path. Nested groups are filtered recursively by a fresh
 * builder. A nested group left with no children is dropped, and one left with a single child is
 * replaced by that child. Items of any other type are kept without a check, and Build returns
 * everything sorted by Order.
 */
using QualaNor.Authentication;
using Sylenix.Linq;
using Sylenix.Mvc.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Modules
{
    public class MenuGroupBuilder
    {
        private readonly List<MenuItem> menuItems = [];
        private readonly IAuthContext authContext;
        private readonly IViewAuthorizationHandler viewAuthorizationHandler;

        public MenuGroupBuilder(IServiceProvider serviceProvider, IAuthContext authContext, IViewAuthorizationHandler viewAuthorizationHandler)
        {
            ServiceProvider = serviceProvider;
            this.authContext = authContext;
            this.viewAuthorizationHandler = viewAuthorizationHandler;
        }

        public IServiceProvider ServiceProvider { get; }

        public int Count => menuItems.Count;

        public MenuGroupBuilder AddGroup(GroupMenuItem? groupMenuItem)
        {
            // A null group or a null Items list adds nothing.
            if (groupMenuItem?.Items != null)
                foreach (var item in groupMenuItem?.Items!)
                    AddMenuItem(item);

            return this;
        }

        /// <summary>
        /// Each item goes through AddUrlMenuItem, which only forwards to AddMenuItem, so non-URL
        /// items are accepted too.
        /// </summary>
        public MenuGroupBuilder AddRange(IEnumerable<MenuItem>? menuItems)
        {
            if (menuItems != null)
                foreach (var item in menuItems)
                    AddUrlMenuItem(item);

            return this;
        }

        public MenuGroupBuilder AddUrlMenuItem(MenuItem menuItem)
            => AddMenuItem(menuItem);

        public bool UrlMenuHasAccess(UrlMenuItem urlMenuItem)
        {
            // A sys-admin-only item skips the view check entirely and depends only on the admin
            // flag.
            if (urlMenuItem.IsSysAdminOnly)
                return authContext.IsSystemAdmin;

            // The query string is cut off before the check, so "/orders?tab=2" is checked as
            // "/orders".
            var url = urlMenuItem.Url.Split("?").FirstOrDefault();
            
            return viewAuthorizationHandler.HasAccess(url!);
        }

        public MenuGroupBuilder AddMenuItem(MenuItem? menuItem)
        {
            if (menuItem != null)
            {
                var group               = menuItem as GroupMenuItem;
                // Sub-items are filtered by a separate builder so that nested groups are handled
                // by the same rules.
                var accessibleSubItems  = group != null
                                            ? new MenuGroupBuilder(ServiceProvider, authContext, viewAuthorizationHandler)
                                                    .AddRange(group.Items)
                                                    .Build()
                                            : null;

                if (group != null)
                {
                    // With one visible child, the child takes the group's place; with none, the
                    // group is dropped.
                    if (accessibleSubItems!.Count == 1)
                        menuItems.Add(accessibleSubItems.First());
                    else
                    if (accessibleSubItems.Count > 1)
                    {
                        // This overwrites Items on the caller's group instance.
                        group.Items = accessibleSubItems.OrderBy(m => m.Order).ToArray();
                        menuItems.Add(group);
                    }
                }
                else    
                if (menuItem is UrlMenuItem urlMenuItem)
                {
                    if (UrlMenuHasAccess(urlMenuItem))
                        menuItems.Add(urlMenuItem);
                }
                else
                    menuItems.Add(menuItem);
            }

            return this;
        }

        /// <summary>
        /// Items with a null Order sort before ordered ones here, and equal keys keep insertion
        /// order. MenuBuilder.Build later reorders the items with nulls last.
        /// </summary>
        public IReadOnlyCollection<MenuItem> Build()
            => menuItems
                    .OrderBy(m => m.Order)
                    .ToArray();
    }
}
