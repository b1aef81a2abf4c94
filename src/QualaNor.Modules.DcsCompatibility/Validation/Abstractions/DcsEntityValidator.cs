using Sylenix.Observable.Validation;

using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;


namespace QualaNor.Modules.DcsCompatibility.Validation.Abstractions
{
    /* EntityValidator
     * - Validates Database changes before they are submitted to the database (by entity)
     * - To be successful, a validation must be completed within the same DbContext lifetime, because the request provides the EntityEntry list.
     */

    public abstract class DcsEntityValidator<TEntity> : ModuleEntityValidator<DcsCompatibilityModule, TEntity> where TEntity : class
    {
        /// <summary>
        /// Base for these validators: they read the pending entity entries from the request, so
        /// validation must run within the same DbContext lifetime as the save.
        /// </summary>
        protected DcsEntityValidator(CoreDbContext dbContext) : base(dbContext)
        {
        }
    }
}
