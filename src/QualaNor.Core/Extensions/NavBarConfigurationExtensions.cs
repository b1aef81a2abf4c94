using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using QualaNor.Modules;

namespace QualaNor.Core.Extensions
{
    public static class NavBarConfigurationExtensions
    {
        public static IQueryable<NavBarConfiguration> IncludeMenuItems(this DbSet<NavBarConfiguration> navBarConfigurations)
        {
            // The filtered includes load menu items and group sub-items sorted by Order. The cast
            // only lets EF reach Items on GroupMenuItem rows; the typed parameter picks the
            // ThenInclude that follows each item of the collection, not the ordered collection.
            return navBarConfigurations
                .Include(m => m.MenuItems.OrderBy(m => m.Order))
                .ThenInclude((MenuItem m) => ((GroupMenuItem)m).Items.OrderBy(m => m.Order));
        }
    }
}
