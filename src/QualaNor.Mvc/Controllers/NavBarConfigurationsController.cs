/*
 * Stores and removes per-role and per-user navigation bar configurations, each holding a tree of
 * menu items in which group items contain children. Save adds a new configuration with fresh IDs
 * throughout, or rebuilds an existing configuration's tree from the submission. The rebuild maps
 * stored items by ID, empties every child list, resolves each submitted item against the map and
 * deletes stored items left unmatched. Removal flattens the tree so nested items are deleted along
 * with the configuration.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Mvc.Controllers
{
    public class NavBarConfigurationsController : ApiController<CoreDbContext, NavBarConfiguration>
    {
        /// <summary>
        /// Source of the signed-in user's Id, which RemoveForCurrentUser matches against a
        /// configuration's UserId.
        /// </summary>
        private IAuthContext authContext;

        [JSViewModel]
        public class SaveNavBarConfigurationRequest
        {
            public Guid SourceId { get; set; }
            public NavBarConfiguration NavBarConfiguration { get; set; }
        }

        private static ILogger log => LogHelper.GetLogger<NavBarConfigurationsController>();

        public NavBarConfigurationsController(CoreDbContext dbContext, IAuthContext authcontext) : base(dbContext)
        {
            authContext = authcontext;
        }

        [HttpPost]
        public ApiResponse Save(SaveNavBarConfigurationRequest request)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var submitted = request.NavBarConfiguration;
                NavBarConfiguration existing = null;

                // RoleId wins: a submission with both RoleId and UserId is matched on the role
                // alone. A submission with neither never finds a match, so it is added as new.
                if (submitted.RoleId.HasValue)
                {
                    existing = db.NavBarConfigurations.IncludeMenuItems().FirstOrDefault(m => m.RoleId == submitted.RoleId.Value);
                }
                else if (submitted.UserId.HasValue)
                {
                    existing = db.NavBarConfigurations.IncludeMenuItems().FirstOrDefault(m => m.UserId == submitted.UserId.Value);
                }

                if (existing == null)
                {
                    // Client-sent IDs are discarded for a new configuration, and its whole tree
                    // gets new Guids.
                    submitted.ID = Guid.NewGuid();
                    AssignNewIds(submitted.MenuItems);
                    db.NavBarConfigurations.Add(submitted);
                }
                else
                {
                    // Only the stored menu tree changes here; other fields of the submitted
                    // configuration are not copied.
                    UpdateMenuItems(existing, submitted.MenuItems);
                }

                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse RemoveForRole(Guid roleId)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // SingleOrDefault throws if several configurations share this role; if none
                // exists, nothing is removed.
                var existing = db.NavBarConfigurations.IncludeMenuItems().SingleOrDefault(m => m.RoleId == roleId);
                if (existing != null)
                {
                    RemoveConfiguration(existing);
                    db.SaveChanges();
                }
            });
        }

        [HttpPost]
        public ApiResponse RemoveForCurrentUser()
        {
            return ApiResponseBuilder.Create(() =>
            {
                var existing = db.NavBarConfigurations.IncludeMenuItems().SingleOrDefault(m => m.UserId == authContext.Id);
                if (existing != null)
                {
                    RemoveConfiguration(existing);
                    db.SaveChanges();
                }
            });
        }

        public override ApiResponse<Sylenix.CS.Universal.Models.ObservableResponse<NavBarConfiguration>> GetOne(Sylenix.Observable.Models.ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var query = db.NavBarConfigurations.IncludeMenuItems().Where(m => m.ID == getter.EntityId);
                return new Sylenix.CS.Universal.Models.ObservableResponse<NavBarConfiguration>(Guid.Empty, query);
            });
        }

        /// <summary>
        /// Works depth-first and gives every item, at any nesting depth, a new Guid.
        /// </summary>
        private static void AssignNewIds(IEnumerable<MenuItem> menuItems)
        {
            foreach (var menuItem in menuItems)
            {
                menuItem.ID = Guid.NewGuid();
                if (menuItem is GroupMenuItem group)
                {
                    AssignNewIds(group.Items);
                }
            }
        }

        /// <summary>
        /// Lazily yields items in pre-order, each parent before its children: for A (a group of B
        /// and C) followed by D, it yields A, B, C, D.
        /// </summary>
        private static IEnumerable<MenuItem> Flatten(IEnumerable<MenuItem> menuItems)
        {
            foreach (var menuItem in menuItems)
            {
                yield return menuItem;
                if (menuItem is GroupMenuItem group)
                {
                    foreach (var item in Flatten(group.Items))
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the shared display fields; Url is copied only when both items are UrlMenuItem,
        /// and ResolveMenuItem has already required their kinds to match.
        /// </summary>
        private static void UpdateMenuItem(MenuItem existing, MenuItem submitted)
        {
            existing.Title = submitted.Title;
            existing.Hint = submitted.Hint;
            existing.Icon = submitted.Icon;
            existing.Level = submitted.Level;
            existing.Order = submitted.Order;
            existing.IsSysAdminOnly = submitted.IsSysAdminOnly;

            if (existing is UrlMenuItem existingUrlMenuItem && submitted is UrlMenuItem submittedUrlMenuItem)
            {
                existingUrlMenuItem.Url = submittedUrlMenuItem.Url;
            }
        }

        /// <summary>
        /// Maps a submitted item and its children onto tracked entities. An empty or unknown ID
        /// means a new item with a fresh Guid, while a known ID reuses the stored item. retainedIds
        /// collects the reused IDs so the caller knows which stored items to keep.
        /// </summary>
        private MenuItem ResolveMenuItem(MenuItem submitted, IReadOnlyDictionary<Guid, MenuItem> existingById, ISet<Guid> retainedIds)
        {
            MenuItem resolved;
            if (submitted.ID == Guid.Empty || !existingById.TryGetValue(submitted.ID, out resolved))
            {
                submitted.ID = Guid.NewGuid();
                resolved = submitted;
            }
            else
            {
                // Submitting the same known ID twice, at any depth, throws rather than attaching
                // one entity to two parents.
                if (!retainedIds.Add(submitted.ID))
                {
                    throw new InvalidOperationException($"Menu item '{submitted.ID}' occurs more than once in the submitted nav bar configuration.");
                }

                // An item may not switch between being a group, a UrlMenuItem, or neither.
                if ((resolved is GroupMenuItem) != (submitted is GroupMenuItem) ||
                    (resolved is UrlMenuItem) != (submitted is UrlMenuItem))
                {
                    throw new InvalidOperationException($"Menu item '{submitted.ID}' cannot change type.");
                }

                UpdateMenuItem(resolved, submitted);
            }

            // Children are always rebuilt from the submission, so a stored item can move: known
            // item B submitted at top level leaves its old group.
            if (submitted is GroupMenuItem submittedGroup)
            {
                ((GroupMenuItem) resolved).Items = submittedGroup.Items
                    .ToArray()
                    .Select(m => ResolveMenuItem(m, existingById, retainedIds))
                    .ToList();
            }

            return resolved;
        }

        private void UpdateMenuItems(NavBarConfiguration existing, IEnumerable<MenuItem> submittedMenuItems)
        {
            var existingItems = Flatten(existing.MenuItems).ToArray();
            var existingById = existingItems.ToDictionary(m => m.ID);
            var retainedIds = new HashSet<Guid>();

            // Every child list is emptied first so the tree comes only from the submission;
            // otherwise a moved item would also stay under its old parent.
            existing.MenuItems.Clear();
            foreach (var group in existingItems.OfType<GroupMenuItem>())
            {
                group.Items.Clear();
            }

            var resolvedItems = submittedMenuItems.Select(m => ResolveMenuItem(m, existingById, retainedIds)).ToArray();
            foreach (var menuItem in resolvedItems)
            {
                existing.MenuItems.Add(menuItem);
            }

            // Stored items left unmatched are deleted: if group A is dropped but its child B is
            // resubmitted, A is removed and B is kept.
            var removedItems = existingItems.Where(m => !retainedIds.Contains(m.ID)).ToArray();
            db.RemoveRange(removedItems);
        }

        private void RemoveConfiguration(NavBarConfiguration configuration)
        {
            // Menu items are removed explicitly, with the flattened tree reaching nested ones,
            // before the configuration itself.
            db.RemoveRange(Flatten(configuration.MenuItems).ToArray());
            db.NavBarConfigurations.Remove(configuration);
        }
    }
}
