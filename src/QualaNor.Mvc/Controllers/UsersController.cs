/*
 * Handles user records: paged and filtered lists, saving a user with an optional password, and
 * setting and checking PINs. Passwords live on the ASP.NET Core Identity account linked to the
 * user by UserId, while PINs live on the User row as a hash from IUserHashService. The paged list
 * builds its query on the context handed to BuildDbQuery and fills dose totals, the blocking flag
 * and RCA access after the page loads. SavePasswordRequest and SavePinNumberRequest feed
 * ResetPassword and SavePinNumber, and UserIndexRowViewModel is the row of the paged list.
 */
using QualaNor.Core.DbModels;
using System;
using Sylenix.CS.Attributes;
using System.Collections.Generic;
using QualaNor.Modules.IssueReturn.Models;
using QualaNor.Modules.IssueReturn.RcaAccess;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.Filters;
using QualaNor.Core.Security.HashingService;
using QualaNor.Modules.IssueReturn.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Authorization;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Controllers
{
    [JSViewModel]
    public class UserSaveRequest
    {
        public User User { get; set; }
        public string Password { get; set; }
    }

    [JSViewModel]
    public class SavePasswordRequest
    {
        public string Password { get; set; }

        public Guid UserId { get; set; }
    }

    [JSViewModel]
    public class SavePinNumberRequest
    {
        public string Pin { get; set; }

        public Guid UserId { get; set; }
    }

    /// <summary>
    /// Row of GetFilteredUsers. User, Company and Department come from the query's projection; the
    /// dose, blocking and RCA fields are filled afterwards by OnUsersPageLoaded.
    /// </summary>
    [JSViewModel]
    public class UserIndexRowViewModel
    {
        public User User { get; set; }
        public DosePeriodSummary AnnualDose { get; set; }
        public DosePeriodSummary MonthlyDose { get; set; }
        public Company Company { get; set; }
        public Department Department { get; set; }
        public bool IsBlocking { get; set; }
        public RcaAccessResult RcaAccess { get; set; }
    }

    [JSViewModel]
    public class UserOverviewViewModel : IDosePeriods
    {
        public User User { get; set; }
        public Customer Customer { get; set; }
        public Facility Facility { get; set; }
        public DoseLimit YearDoseLimit { get; set; }
        public DoseLimit QuarterDoseLimit { get; set; }
        public DoseLimit MonthDoseLimit { get; set; }
        public DoseLimit DayDoseLimit { get; set; }
        public Company Company { get; set; }
        public Department Department { get; set; }
        public ICollection<DbEntityTag> Tags { get; set; }
        public OccupationalCategory OccupationalCategory { get; set; }
        public UserMedical LatestMedical { get; set; }
        public RcaAccessResult RcaAccess { get; set; }
        public DosePeriodSummary DailyAccruedDose { get; set; }
        public DosePeriodSummary MonthlyAccruedDose { get; set; }
        public DosePeriodSummary QuarterAccruedDose { get; set; }
        public DosePeriodSummary AnnualAccruedDose { get; set; }
        public DosePeriodSummary FiveYearAccruedDose { get; set; }
        public DoseMargin DoseInHand { get; set; }
    }

    [JSViewModel]
    public class WorkerSaveRequest
    {
        public User User { get; set; }
        public UserMedical UserMedical { get; set; }
        public ICollection<UserQualification> UserQualifications { get; set; }
        public PassbookRecord PassbookRecord { get; set; }
    }

    /// <summary>
    /// User endpoints. Saving takes the user and, when given, a password for its sign-in account;
    /// the PIN is stored only as a per-user hash.
    /// </summary>
    public class UsersController : Select2OptionsApiController<User, UserIndexFilter>
    {
        /// <summary>
        /// Kept from the stored user when a user is updated: the client never sends them.
        /// </summary>
        private static readonly string[] SERVER_MANAGED_PROPERTIES =
        {
            nameof(Core.DbModels.User.DomainId), nameof(Core.DbModels.User.DateCreated), nameof(Core.DbModels.User.DateSyncCreated), nameof(Core.DbModels.User.SyncSourceCreatedId),
            nameof(Core.DbModels.User.IsDeleted), nameof(Core.DbModels.User.DateDeleted), nameof(Core.DbModels.User.PinSaltHash), nameof(Core.DbModels.User.PhotoId),
        };

        private readonly UserManager<ApplicationUser> userManager;
        private readonly IUserHashService userHashService;

        public UsersController(CoreDbContext dbContext, UserManager<ApplicationUser> userManager, IUserHashService userHashService)
            : base(dbContext)
        {
            this.userManager = userManager;
            this.userHashService = userHashService;
        }

        protected override IQueryable<User> DbSet => db.Users;

        [HttpPost]
        public Task<ApiResponse<PagingResponse<UserIndexRowViewModel>>> GetFilteredUsers(PagingRequest<User, UserIndexFilter> request, CancellationToken cancellationToken)
        {
            // BuildDbQuery hands its own context to the lambda, and the page callback is given
            // that same context, so the per-row lookups run on the context that loaded the page.
            return ApiResponseBuilder.Create(async () =>
                await this.BuildDbQuery(dbContext =>
                    {
                        // Page applies the request's paging to Users; the projection pulls each
                        // user's Company and Department into the row.
                        var query = dbContext.Users
                            .Page(request)
                            .Select(m => new UserIndexRowViewModel { User = m, Company = m.Company, Department = m.Department });
                        // The callback receives the loaded page, so dose and RCA lookups happen
                        // only for the rows on it rather than for every matching user.
                        query.RegisterExecutionCallback(response => OnUsersPageLoaded(dbContext, response));
                        return query;
                    })
                    .Subscribe<User>()
                    .Subscribe<Company>()
                    .Subscribe<Department>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false));
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<User>> GetUsers(UserIndexFilter filter)
        {
            return GetManyWhere(filter, filter.GetExpression());
        }

        /// <summary>
        /// Adds the user when its ID is empty, otherwise updates the stored user; returns its ID.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<Guid?>> Save(User user, string password)
        {
            return ApiResponseBuilder.Create<Guid?>(async () =>
            {
                // A refused password refuses the whole save, so no user is stored without its login.
                if (!string.IsNullOrEmpty(password))
                {
                    // Every registered validator runs in turn; the first refused result throws, so
                    // later validators are not reached and nothing is added or changed.
                    foreach (var validator in userManager.PasswordValidators)
                    {
                        ThrowIfRefused(await validator.ValidateAsync(userManager, null, password).ConfigureAwait(false));
                    }
                }

                User dbEntity;
                // An empty ID marks a new user, which gets a server-made ID. Any other ID must
                // match a stored user, or First throws and nothing is saved.
                if (user.ID == Guid.Empty)
                {
                    user.ID = Guid.NewGuid();
                    // The requested role passes through UserRoleAssignmentAuthorization with the
                    // auth data, which decides the role actually stored.
                    user.RoleId = UserRoleAssignmentAuthorization.GetRoleIdForNewUser(db.Auth, user.RoleId);
                    db.Users.Add(user);
                    dbEntity = user;
                }
                else
                {
                    dbEntity = db.Users.First(m => m.ID == user.ID);
                    // For an update the decision also sees the stored role, so the change is
                    // judged from the current role to the requested one.
                    user.RoleId = UserRoleAssignmentAuthorization.GetRoleIdForExistingUser(db.Auth, dbEntity.RoleId, user.RoleId);
                    var entry = db.Entry(dbEntity);
                    // The stored values are cloned before SetValues overwrites the tracked entity
                    // with every matching property of the client's user; the loop then copies the
                    // listed properties back. For example, a client user with PinSaltHash null
                    // keeps the stored hash, while EmailAddress takes the client's value.
                    var stored = entry.CurrentValues.Clone();
                    entry.CurrentValues.SetValues(user);
                    foreach (var propertyName in SERVER_MANAGED_PROPERTIES)
                    {
                        entry.CurrentValues[propertyName] = stored[propertyName];
                    }
                }

                // The user is stored before the password is set, so if the account step then
                // throws, the user row is already saved.
                db.SaveChanges();

                if (!string.IsNullOrEmpty(password))
                {
                    await SetPassword(dbEntity, password).ConfigureAwait(false);
                }

                return dbEntity.ID;
            });
        }

        [HttpPost]
        public Task<ApiResponse> ResetPassword(SavePasswordRequest request)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                // First throws when no user has the request's ID. The password is not checked
                // beforehand here, only by the Identity create or reset call inside SetPassword.
                var user = db.Users.First(m => m.ID == request.UserId);
                await SetPassword(user, request.Password).ConfigureAwait(false);
            });
        }

        [HttpPost]
        public ApiResponse SavePinNumber(SavePinNumberRequest request)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var user = db.Users.First(m => m.ID == request.UserId);
                // An empty or null PIN clears the hash and leaves the user without a PIN, so
                // VerifyUserPin then fails for any input.
                user.PinSaltHash = string.IsNullOrEmpty(request.Pin) ? null : userHashService.GenerateHash(user, request.Pin);
                db.SaveChanges();
            });
        }

        /// <summary>
        /// Succeeds only when the user has a PIN and the given PIN matches it.
        /// </summary>
        [HttpPost]
        public ApiResponse VerifyUserPin(Guid id, string pin)
        {
            // Successful comes from the check below. Any exception, such as First finding no user
            // with the ID, is passed to OnException.
            var response = new ApiResponse();
            try
            {
                var user = db.Users.First(m => m.ID == id);
                // The checks short-circuit: a user with no stored hash, or an empty PIN, fails
                // without hashing. Any result other than Failed passes, so SuccessRehashNeeded
                // counts as a match.
                response.Successful = !string.IsNullOrEmpty(user.PinSaltHash)
                    && !string.IsNullOrEmpty(pin)
                    && userHashService.VerifyHash(user, pin) != PasswordVerificationResult.Failed;
                if (!response.Successful)
                {
                    response.Message = LocalizedText.UsersController_VerifyUserPin_InvalidPin;
                }
            }
            catch (Exception ex)
            {
                response.OnException(ex);
            }

            return response;
        }

        protected override Select2Option GetOption(User item)
        {
            return new Select2Option
            {
                id = item.ID,
                text = item.FullName
            };
        }

        /// <summary>
        /// Sets the password of the user's sign-in account, making the account (named by the
        /// user's email address) when the user has none yet.
        /// </summary>
        private async Task SetPassword(User user, string password)
        {
            // The sign-in account is found through its UserId link to the User row, not by email,
            // so a changed email address still finds the same account.
            var identityUser = userManager.Users.FirstOrDefault(m => m.UserId == user.ID);
            IdentityResult result;
            if (identityUser == null)
            {
                // Email and user name both take the user's email address; CreateAsync applies its
                // own validators to the account and the password.
                identityUser = new ApplicationUser { Email = user.EmailAddress, UserName = user.EmailAddress, UserId = user.ID };
                result = await userManager.CreateAsync(identityUser, password).ConfigureAwait(false);
            }
            else
            {
                // The new password is checked before the old one is replaced, so a refused password
                // leaves the old one working.
                var resetToken = await userManager.GeneratePasswordResetTokenAsync(identityUser).ConfigureAwait(false);
                result = await userManager.ResetPasswordAsync(identityUser, resetToken, password).ConfigureAwait(false);
            }

            ThrowIfRefused(result);
        }

        private static void ThrowIfRefused(IdentityResult result)
        {
            if (!result.Succeeded)
            {
                // Error descriptions are joined with single spaces; for example "Too short." and
                // "Needs a digit." become "Too short. Needs a digit."
                throw new InvalidOperationException(string.Join(" ", result.Errors.Select(m => m.Description)));
            }
        }

        /// <summary>
        /// Fills the dose totals of this month and year, the blocking flag and, where the issue
        /// checks are available, the RCA access of each row.
        /// </summary>
        private void OnUsersPageLoaded(CoreDbContext db, PagingResponse<UserIndexRowViewModel> response)
        {
            // Resolved once per page from the context's services; when it comes back null, every
            // row's RcaAccess stays null.
            var rcaAccessCalculator = db.GetService<RcaAccessCalculator>();
            // One timestamp for the whole page gives every row the same month and year windows,
            // even if loading spans a boundary.
            var now = DateTimeOffset.Now;

            foreach (var row in response.Items)
            {
                var userId = row.User.ID;
                row.AnnualDose = db.DosePeriodSummaries.GetYearlySummaryOrEmpty(now, userId);
                row.MonthlyDose = db.DosePeriodSummaries.GetMonthlySummaryOrEmpty(now, userId);
                // A user counts as blocking when any dosimetry event of theirs is flagged
                // blocking, whatever its date.
                row.IsBlocking = db.Events.OfType<DosimetryEvent>().Any(m => m.UserId == userId && m.IsBlocking);
                row.RcaAccess = rcaAccessCalculator?.GetRcaAccessStateForUser(row.User);
            }
        }
    }
}
