/*
 * Manages which modules are assigned to a customer and facility pair, through the ScopedModule
 * records. Save only creates assignments: a module may appear once per pair, and every dependency
 * it has must already be assigned to the same pair. GetAllModules lists the licensed modules still
 * available for a pair. The two read overrides pass through to the base controller.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Linq;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Enterprise.Resources;

namespace QualaNor.Modules.Enterprise.Controllers;

public class ModulesController(
    CoreDbContext dbContext,
    IAuthContext authcontext,
    ILicenseHelper licenseHelper
) : ApiController<CoreDbContext, ScopedModule>(dbContext)
{
    /// <summary>
    /// Delegates to the base class. The bare throw rethrows with the original stack, so callers see
    /// exactly the base behavior.
    /// </summary>
    public override ApiResponse<Sylenix.CS.Universal.Models.ObservableResponse<ScopedModule>> GetManyWhere(
        Sylenix.Observable.Models.ApiObservableGetter getter,
        System.Linq.Expressions.Expression<Func<ScopedModule, bool>> predicate
    )
    {
        try
        {
            return base.GetManyWhere(getter, predicate);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// The same pass-through as GetManyWhere.
    /// </summary>
    public override ApiResponse<Sylenix.CS.Universal.Models.ObservableResponse<ScopedModule>> GetMany(
        Sylenix.Observable.Models.ApiObservableGetter getter
    )
    {
        try
        {
            return base.GetMany(getter);
        }
        catch (Exception)
        {
            throw;
        }
    }

    [HttpPost]
    public ApiResponse Save(ScopedModule viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Existing assignments cannot be edited; only requests with an empty ID are accepted.
            if (viewModel.ID != Guid.Empty)
            {
                throw new NotSupportedException("Cannot edit a module relationship");
            }

            // The module being assigned must exist.
            var module = db.Modules.SingleOrDefault(m => m.ID == viewModel.ModuleId)
                         ?? throw new NullReferenceException(
                             $"Unable to find a module with ID '{viewModel.ModuleId}'.");

            viewModel.ID = Guid.NewGuid();
            // Uses the same scope rule as endpoint saving: the auth context wins, and a facility
            // is kept only under a customer.
            viewModel.CustomerId = authcontext.CustomerId ?? viewModel.CustomerId;
            viewModel.FacilityId = authcontext.FacilityId ?? (viewModel.CustomerId != null
                ? viewModel.FacilityId
                : null);
            // Assignments for the resolved pair, used by both the uniqueness check and the
            // dependency check.
            var existingModules = db.ScopedModules.Where(m =>
                m.CustomerId == viewModel.CustomerId && m.FacilityId == viewModel.FacilityId);

            if (existingModules.Any(m => m.ModuleId == viewModel.ModuleId))
            {
                throw new NotSupportedException(LocalizedText.ModuleController_UniquenessCheck_ExceptionMessage);
            }

            // For example, if module B depends on A, adding B for a pair that lacks A fails with a
            // message naming both modules.
            if (module.Dependencies != null)
            {
                foreach (var dependency in module.Dependencies)
                {
                    if (!existingModules.Exists(m => m.ModuleId == dependency.ID))
                    {
                        throw new NotSupportedException(string.Format(
                            LocalizedText.ModuleController_DependencyCheck_ExceptionMessage,
                            module.DisplayName,
                            dependency.DisplayName
                        ));
                    }
                }
            }

            db.ScopedModules.Add(viewModel);

            db.SaveChanges();
        });
    }

    /// <summary>
    /// Lists licensed modules not yet assigned to the pair. The pair is taken from the posted
    /// model, not the auth context.
    /// </summary>
    [HttpPost]
    public ApiResponse GetAllModules(ScopedModule viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var scopedModules =
                db.ScopedModules.Where(m => m.CustomerId == viewModel.CustomerId && m.FacilityId == viewModel.FacilityId);
            var modules = db.GetLicencedModules(licenseHelper).Where(x => !scopedModules.Select(y => y.ModuleId).Contains(x.ID));

            return modules;
        });
    }
}
