/*
 * Narrows EntityValidator so it applies only when the DbContext's ScopedModules includes the
 * module named by TModuleRegistration.
 */
using System.Linq;
using QualaNor.Modules;

namespace QualaNor.Core.Database.Validation.EntityValidators.Abstractions
{
    public abstract class ModuleEntityValidator<TModuleRegistration, TEntity>: EntityValidator<TEntity>
        where TModuleRegistration : class, IModuleRegistration, new()
        where TEntity : class
    {
        private readonly CoreDbContext dbContext;

        /// <summary>
        /// Static per closed generic type, so each registration type is constructed once and its
        /// ModuleInfo is shared by all instances.
        /// </summary>
        private static readonly Modules.Module MODULE_INFO = new TModuleRegistration().ModuleInfo;

        protected ModuleEntityValidator(CoreDbContext dbContext)
        {
            this.dbContext = dbContext;
        }

        /// <inheritdoc />
        public override bool CanValidate(Type entityClrType)
        {
            return base.CanValidate(entityClrType) && dbContext.ScopedModules.Any(m => m.Module.Name == MODULE_INFO.Name);
        }
    }
}
