/*
 * Serves user medical records through an API controller built on a Select2 options base. It reads
 * through a DbSet configured to load each medical's user, and it inserts or updates medicals
 * together with their fitness-category relationships. It also serves a filtered, paged index,
 * lists one medical's categories, and derives deemed and expiry dates from the user's earlier
 * medicals. Every action wraps its body in ApiResponseBuilder.Create and uses the CoreDbContext
 * handed to the base constructor through db.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.ClassifiedWorkers.Models.Filters;
using QualaNor.Modules.ClassifiedWorkers.Resources;
using QualaNor.Modules.Responses;
using QualaNor.Modules.Paging;

using System;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Core.Controllers.Abstractions;

namespace QualaNor.Modules.ClassifiedWorkers.Controllers
{
	public class UserMedicalsController : Select2OptionsApiController<UserMedical, UserMedicalIndexFilter>
	{
		public UserMedicalsController(CoreDbContext dbContext) : base(dbContext)
		{
		}
		/// <summary>
		/// GetOption reads item.User.FullName, so the set is configured to load User.
		/// </summary>
		protected override DbSet<UserMedical> DbSet => db.UserMedicals.LazyLoad(m => m.User);

		protected override Select2Option GetOption(UserMedical item)
		{
			return new Select2Option
			{
				id = item.ID,
				text = item.User.FullName,
			};
		}

		[HttpPost]
		public ApiResponse GetFitnessCategories(ApiObservableGetter getter)
		{
			return ApiResponseBuilder.Create(() =>
			{
				ObservableResponse<UserMedicalFitnessCategoryRelationship> response = getter.GetResponseAndSubscribe<CoreDbContext, UserMedicalFitnessCategoryRelationship>(
                    db,
                    m => m.UserMedicalFitnessCategoryRelationships,
                    m => m.UserMedicalId == getter.EntityId,
                    m => m.Include(x => x.FitnessCategory));
				// Sorting runs after the query returns and reads the included FitnessCategory,
				// which is why the Include above is needed.
				response.Items = response.Items.OrderBy(m => m.FitnessCategory.Code);
				return response;
			});
		}

		[HttpPost]
		public ApiResponse Validate(UserMedical viewModel)
		{
			return ApiResponseBuilder.Create(() =>
			{
				db.ExecuteNonCommitTransaction(() =>
				{
					// Each call gives the medical, its user and every relationship new keys, so
					// the insert never reuses IDs from the posted model; the add and SaveChanges
					// run inside ExecuteNonCommitTransaction.
					viewModel.ID = Guid.NewGuid();

					viewModel.User.ID = Guid.NewGuid();

					foreach(var relationship in viewModel.FitnessCategories)
					{
						relationship.FitnessCategory = db.FitnessCategories.Find(relationship.FitnessCategoryId);
						relationship.UserMedicalId = viewModel.ID;
						relationship.ID = Guid.NewGuid();
					}
					db.UserMedicals.Add(viewModel);
					db.SaveChanges();
				});
			});
		}

		[HttpPost]
		public ApiResponse Save(UserMedical viewModel)
		{
			return ApiResponseBuilder.Create(() =>
            {
                // For both insert and update, each category is looked up by ID so the relationship
                // points at the context's FitnessCategory entity rather than the posted one.
                foreach (var relationship in viewModel.FitnessCategories)
                {
                    relationship.FitnessCategory = db.FitnessCategories.Find(relationship.FitnessCategoryId);
                }
                // An empty ID marks a new record; otherwise the stored record is loaded with
                // First, which throws if no medical has that ID.
                if (viewModel.ID == Guid.Empty)
				{
					viewModel.ID = Guid.NewGuid();
                    foreach (var relationship in viewModel.FitnessCategories)
                    {
                        relationship.UserMedicalId = viewModel.ID;
                        relationship.ID = Guid.NewGuid();
                    }
                    db.UserMedicals.Add(viewModel);
				}
				else 
				{
                    UserMedical userMedical = db.UserMedicals.Include(m => m.FitnessCategories).First(m => m.ID == viewModel.ID);

                    userMedical.UserId = viewModel.UserId;
					userMedical.ExamType = viewModel.ExamType;
					userMedical.Comment = viewModel.Comment;
					userMedical.ExaminationDate = viewModel.ExaminationDate;
					userMedical.ExaminationExpiryDate = viewModel.ExaminationExpiryDate;
					userMedical.DeemedDate = viewModel.DeemedDate;

                    // Delete all existing relationships
                    foreach (var relationship in userMedical.FitnessCategories.Reverse())
                    {
                        // Reverse copies the collection before iterating, so removing items from
                        // userMedical.FitnessCategories inside the loop does not break the
                        // enumeration; each row is both detached from the parent and deleted.
                        userMedical.FitnessCategories.Remove(relationship);
                        db.Remove(relationship);
                    }

                    // Add all the ones from the new object
                    foreach (var relationship in viewModel.FitnessCategories)
                    {
                        userMedical.FitnessCategories.Add(relationship);
						// Posted relationships keep any ID they carry, and only empty ones get a
						// new key.
						if (relationship.ID == Guid.Empty)
						{
                            relationship.ID = Guid.NewGuid();
                        }
                    }
                }
				db.SaveChanges();
			});
		}

		[HttpPost]
        public async Task<ApiResponse<PagingResponse<UserMedicalIndexRowViewModel>>> GetFilteredUserMedicals(PagingRequest<UserMedical, UserMedicalIndexFilter> request, CancellationToken cancellationToken)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                // Page(request) is applied before the projection. Each row carries the medical,
                // its user and its relationships with categories included. The four Subscribe
                // calls register those entity types before Execute runs the query with the
                // cancellation token.
                return await this.BuildDbQuery(dbContext => dbContext.UserMedicals
					.Include(m => m.FitnessCategories).ThenInclude((UserMedicalFitnessCategoryRelationship m) => m.FitnessCategory)
					.Page(request)
					.Select(m => new UserMedicalIndexRowViewModel
					{
						UserMedical = m,
						User = m.User,
						FitnessCategories = m.FitnessCategories,
                    })).Subscribe<UserMedical>()
						.Subscribe<User>()
						.Subscribe<UserMedicalFitnessCategoryRelationship>()
						.Subscribe<FitnessCategory>()
						.Execute(cancellationToken).ConfigureAwait(false);
            });
        }

        [HttpPost]
        public ApiResponse<UserMedicalDatesViewModel> GetMedicalDates(UserMedicalDatesRequest request)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // DateOnly.MinValue is the default of an unset date, so it is treated as a missing
                // examination date.
                if(request.ExamDate == DateOnly.MinValue)
                {
                    throw new ArgumentException(LocalizedText.UserMedicalsController_Exception_CalculateDates_MissingExaminationDate);
                }
                // The base is the same user's latest medical examined on or before the requested
                // date; one on the same date also qualifies because the filter uses <=.
                var previousMedical = db.UserMedicals
                    .Where(m => m.UserId == request.UserId && m.ExaminationDate <= request.ExamDate)
                    .OrderByDescending(m => m.ExaminationDate)
                    .FirstOrDefault();

                var result = new UserMedicalDatesViewModel();

				if(previousMedical == null)
				{
                    result.DeemedDate = request.ExamDate;
				}
				else if(request.ExamDate > previousMedical.ExaminationExpiryDate || request.ExamDate < previousMedical.ExaminationExpiryDate.AddMonths(-2))
				{
					result.DeemedDate = request.ExamDate;
				}
				else
				{
					result.DeemedDate = previousMedical.DeemedDate.AddMonths(12);
				}

                result.ExpiryDate = result.DeemedDate.AddMonths(13);

                return result;
            });
        }
    }
}
