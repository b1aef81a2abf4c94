/*
 * Serves dose limit records to a client through HTTP POST actions: one Select2 option by ID, a
 * page of Select2 options, a paged list of full records, and a save action. Reads and paging go
 * through the shared database context and its Page extension. Save edits tracked entities and
 * writes them all in one SaveChanges call. When a saved limit is the default, other defaults for
 * the same period are cleared, and the Apply flag then assigns the limit to users who lack one for
 * that period. Classification matching in both steps applies only when a module named
 * DcsCompatibility is present in ScopedModules.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Controllers.Interfaces;
using QualaNor.Modules.IssueReturn.Models.Filters;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;

namespace QualaNor.Modules.IssueReturn.Controllers
{
    /// <summary>
    /// Request body for Save; Apply is accepted only when DoseLimit.IsDefault is true, otherwise
    /// Save throws.
    /// </summary>
    [JSViewModel]
    public class DoseLimitSaveRequest
    {
        public DoseLimit DoseLimit { get; set; } = null!;

        /// <summary>
        /// Whether the dose limit should apply to all users with no existing dose limit for the period
        /// </summary>
        public bool Apply { get; set; }
    }


    public class DoseLimitsController : ApiController<CoreDbContext, DoseLimit>,
        ISelect2OptionsController<DoseLimit, DoseLimitIndexFilter>,
        ISelect2OptionsController<DoseLimit, DoseLimitIndexFilter, Guid>
    {
        public DoseLimitsController(CoreDbContext dbContext) : base(dbContext)
        {
        }


        [HttpPost]
        public ApiResponse GetOption(Guid id) =>
            ApiResponseBuilder.Create(() => 
            {
                // An unknown ID throws instead of returning an empty option.
                var doseLimit = db.DoseLimits.FirstOrDefault(m => m.ID == id) ?? throw new InvalidOperationException($"Unable to find item of type '{typeof(DoseLimit).Name}' with {nameof(DoseLimit.ID)} '{id}'.");
                Select2Option option = GetOption(doseLimit);

                return option;
            });


        [HttpPost]
        public Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<DoseLimit, DoseLimitIndexFilter> request, CancellationToken cancellationToken) =>
            ApiResponseBuilder.Create(async () =>
            {
                PagingResponse<DoseLimit> pageResults = await db.DoseLimits.Page(request).Execute(cancellationToken).ConfigureAwait(false);

                var results = new Select2QueryResponse
                {
                    results = pageResults.Items.Select(m => GetOption(m)),
                    more = pageResults.TotalResultsCount > (request.Skip + request.Take)
                };

                return results;
            });


        [HttpPost]
        public Task<ApiResponse<PagingResponse<DoseLimit>>> GetFilteredDoseLimits(PagingRequest<DoseLimit, DoseLimitIndexFilter> request, CancellationToken cancellationToken) =>
            ApiResponseBuilder.Create(async () => await db.DoseLimits.Page(request).Execute(cancellationToken).ConfigureAwait(false));


        private Select2Option GetOption(DoseLimit item) =>
            new()
            {
                id = item.ID,
                text = item.Name
            };


        [HttpPost]
        public ApiResponse Save(DoseLimitSaveRequest request) =>
            ApiResponseBuilder.Create(() =>
            {
                DoseLimit viewModel = request.DoseLimit;
                // An empty ID marks a new limit, and it gets a fresh Guid here so that the
                // default-clearing filter and the user assignments below can refer to
                // viewModel.ID.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.DoseLimits.Add(viewModel);
                }
                else
                {
                    // First throws if the ID is not found. Only the listed fields are copied onto
                    // the tracked entity, so any other field on the posted model is ignored.
                    DoseLimit entry = db.DoseLimits.First(m => m.ID == viewModel.ID);

                    entry.Name = viewModel.Name;
                    entry.Hp10DoseLimit = viewModel.Hp10DoseLimit;
                    entry.Hp07DoseLimit = viewModel.Hp07DoseLimit;
                    entry.IsDefault = viewModel.IsDefault;
                    entry.Period = viewModel.Period;
                    entry.PeriodStartTime = viewModel.PeriodStartTime;
                    entry.IsClassified = viewModel.IsClassified;
                }

                // Computed once; when false, every classification condition below is
                // short-circuited and matching uses the period alone.
                bool dcsCompatibilityModuleEnabled = db.ScopedModules.Any(m => m.Module.Name == "DcsCompatibility");

                if (viewModel.IsDefault)
                {
                    // Clears IsDefault on other defaults of the same period, excluding this limit
                    // by ID. With the module enabled and IsClassified set, only limits with an
                    // equal IsClassified are cleared; a null IsClassified clears every default of
                    // that period.
                    foreach (DoseLimit doseLimit in db.DoseLimits.Where(m => m.IsDefault == true && m.Period == viewModel.Period && m.ID != viewModel.ID && (!dcsCompatibilityModuleEnabled || (viewModel.IsClassified == null || m.IsClassified == viewModel.IsClassified))))
                    {
                        doseLimit.IsDefault = false;
                    }
                }

                if (request.Apply)
                {
                    // Throwing here, before SaveChanges, means none of the changes tracked above
                    // are written by this call.
                    if (!viewModel.IsDefault)
                    {
                        throw new InvalidOperationException(string.Format(LocalizedText.DoseLimit_Exception_LimitNotDefault, viewModel.Name));
                    }

                    // Each case fills only users whose limit for that period is null, so users
                    // with an existing limit keep it; a period value not listed assigns nobody.
                    switch (viewModel.Period)
                    {
                        case DoseLimitPeriod.Year:
                            foreach (User user in db.Users.Where(m => m.YearDoseLimitId == null && (!dcsCompatibilityModuleEnabled || (viewModel.IsClassified == null || m.IsClassified == viewModel.IsClassified))).WithTranslations())
                            {
                                user.YearDoseLimitId = viewModel.ID;
                            }
                            break;
                        case DoseLimitPeriod.Quarter:
                            foreach (User user in db.Users.Where(m => m.QuarterDoseLimitId == null && (!dcsCompatibilityModuleEnabled || (viewModel.IsClassified == null || m.IsClassified == viewModel.IsClassified))).WithTranslations())
                            {
                                user.QuarterDoseLimitId = viewModel.ID;
                            }
                            break;
                        case DoseLimitPeriod.Month:
                            foreach (User user in db.Users.Where(m => m.MonthDoseLimitId == null && (!dcsCompatibilityModuleEnabled || (viewModel.IsClassified == null || m.IsClassified == viewModel.IsClassified))).WithTranslations())
                            {
                                user.MonthDoseLimitId = viewModel.ID;
                            }
                            break;
                        case DoseLimitPeriod.Day:
                            foreach (User user in db.Users.Where(m => m.DayDoseLimitId == null && (!dcsCompatibilityModuleEnabled || (viewModel.IsClassified == null || m.IsClassified == viewModel.IsClassified))).WithTranslations())
                            {
                                user.DayDoseLimitId = viewModel.ID;
                            }
                            break;
                    }
                }

                // Writes the new or edited limit, the cleared defaults and the user assignments
                // together.
                db.SaveChanges();
            });
    }
}
