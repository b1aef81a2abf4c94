using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Controllers
{
    public partial class LicenseController
    {
        /// <summary>
        /// Makes the scoped modules follow the licence: every licensed module is in the default
        /// module set (no customer, no facility), and the scoped modules of modules the licence no
        /// longer names are removed.
        /// </summary>
        private void UpdateScopedModules(LicenseInfo license)
        {
            using var scope = serviceScopeFactory.CreateScope();
            var domain = scope.ServiceProvider.GetRequiredService<Domain>();
            using var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domain.ID));

            var licensedModuleIds = db.Modules.ToList()
                .Where(m => m.IsLoaded && license.Modules != null && license.Modules.Contains(m.TypeName))
                .Select(m => m.ID)
                .ToHashSet();
            var scopedModules = db.ScopedModules.Where(m => !m.IsDeleted).ToList();

            foreach (var scopedModule in scopedModules.Where(m => !licensedModuleIds.Contains(m.ModuleId)))
            {
                scopedModule.IsDeleted = true;
                scopedModule.DateDeleted = DateTime.UtcNow;
            }

            foreach (var moduleId in licensedModuleIds.Where(id => !scopedModules.Any(m => m.ModuleId == id && m.CustomerId == null && m.FacilityId == null)))
            {
                db.ScopedModules.Add(new ScopedModule { ID = Guid.NewGuid(), ModuleId = moduleId });
            }

            db.SaveChanges();
        }
    }
}
